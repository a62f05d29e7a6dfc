/*
 * Declares contract 116 for a variable: a description, a VariableType and a default value typed as
 * object, so value types are boxed, plus a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Scripting
{
    [InterfaceId(116)]
    public interface ICVariableModel : IContract
    {
        [PropertyId(1)]
        string Description { get; set; }

        [PropertyId(2)]
        VariableType DataType { get; set; }

        [PropertyId(3)]
        object DefaultValue { get; set; }

        IInterfaceSchema VariableModelInterfaceSchema { get; }
    }
}
