/*
 * Declares contract 54 for text objects; it adds no numbered properties, only a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Notes
{
    [InterfaceId(54)]
    public interface ICTextObject : IContract
    {
        IInterfaceSchema TextObjectInterfaceSchema { get; }
    }
}
