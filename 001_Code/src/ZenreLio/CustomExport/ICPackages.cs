/*
 * Declares model contract 146, holding a custodian-tracked list of Package models as property id
 * 1, together with the schema object describing the contract.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(146)]
    public interface ICPackages: Elravo.ModelFramework.Schema.IContract
    {
        [PropertyIdAttribute(1)]
        CustodianObservableModelList<Package> Packages {get; set;}
        
        IInterfaceSchema PackagesInterfaceSchema {get;}
    }
}
