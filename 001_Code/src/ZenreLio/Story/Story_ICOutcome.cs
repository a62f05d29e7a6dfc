/*
 * Declares contract 126 for outcomes; it has no numbered properties, only a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Story
{
    [InterfaceId(126)]
    public interface ICOutcome : IContract
    {
        IInterfaceSchema OutcomeInterfaceSchema { get; }
    }
}
