/*
 * Declares contract 119 for a namespace model holding one settable Text string as property 1, plus
 * a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Scripting
{
    [InterfaceId(119)]
    public interface ICNamespaceModel : IContract
    {
        [PropertyId(1)]
        string Text { get; set; }

        IInterfaceSchema NamespaceModelInterfaceSchema { get; }
    }
}
