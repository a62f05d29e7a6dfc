/*
 * Declares model contract 157, whose property id 1 holds an object type inheritance flag, together
 * with the schema object that describes this contract.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(157)]
    public interface ICObjectDataLayout: Elravo.ModelFramework.Schema.IContract
    {
        [PropertyIdAttribute(1)]
        bool UseObjectTypeInheritance {get; set;}
        
        IInterfaceSchema ObjectDataLayoutInterfaceSchema {get;}
    }
}
