/*
 * Declares model contract 148 for a model owning a custodian-tracked list of TypeLayout models as
 * property id 1, along with the schema describing the contract.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(148)]
    public interface ICTypeLayouts: Elravo.ModelFramework.Schema.IContract
    {
        [PropertyIdAttribute(1)]
        CustodianObservableModelList<TypeLayout> TypeLayouts {get; set;}
        
        IInterfaceSchema TypeLayoutsInterfaceSchema {get;}
    }
}
