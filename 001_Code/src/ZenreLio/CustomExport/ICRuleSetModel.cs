/*
 * Declares model contract 147: an ObjectDataLayout under property id 1 and an inheritance flag
 * under property id 2, plus the schema object that describes these properties.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(147)]
    public interface ICRuleSetModel: Elravo.ModelFramework.Schema.IContract
    {
        [PropertyIdAttribute(1)]
        ObjectDataLayout DataLayout {get; set;}
        
        [PropertyIdAttribute(2)]
        bool UseInheritance {get; set;}

        IInterfaceSchema RuleSetModelInterfaceSchema {get;}
    }
}
