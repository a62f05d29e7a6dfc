using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(151)]
    public interface ICPackageModel: Elravo.ModelFramework.Schema.IContract
    {
        [PropertyIdAttribute(1)]
        string Description {get; set;}
        
        [PropertyIdAttribute(2)]
        bool Enabled {get; set;}
        
        [PropertyIdAttribute(3)]
        CustodianObservableDictionary<ulong, byte> ObjectSelection {get; set;}
        
        [PropertyIdAttribute(4)]
        int SortOrder {get; set;}
        
        IInterfaceSchema PackageModelInterfaceSchema {get;}
    }
}
