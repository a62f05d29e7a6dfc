using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;
using ZenreLio.Manifest;
using ZenreLio.Experimental.Schema;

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
