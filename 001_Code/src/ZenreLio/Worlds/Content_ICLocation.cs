/*
 * Declares contract 43 for locations; it has no numbered properties, only a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Worlds
{
    [InterfaceId(43)]
    public interface ICLocation : IContract
    {
        IInterfaceSchema LocationInterfaceSchema { get; }
    }
}
