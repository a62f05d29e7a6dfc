/*
 * Declares contract 125 for conditions; it has no numbered properties, only a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Story
{
    [InterfaceId(125)]
    public interface ICCondition : IContract
    {
        IInterfaceSchema ConditionInterfaceSchema { get; }
    }
}
