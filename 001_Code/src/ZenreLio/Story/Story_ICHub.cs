/*
 * Declares contract 41 for hubs; it has no numbered properties, only a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Story
{
    [InterfaceId(41)]
    public interface ICHub : IContract
    {
        IInterfaceSchema HubInterfaceSchema { get; }
    }
}
