using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;
using ZenreLio.Manifest;
using ZenreLio.Experimental.Schema;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(149)]
    public interface ICRuleSetsFolder: Elravo.ModelFramework.Schema.IContract
    {
        IInterfaceSchema RuleSetsFolderInterfaceSchema {get;}
    }
}
