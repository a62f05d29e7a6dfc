/*
 * Declares contract 132 for a namespace snapshot holding one unsigned 64-bit ReferenceId as
 * property 1, plus a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Scripting
{
    [InterfaceId(132)]
    public interface ICNamespaceSnapshotModel : IContract
    {
        [PropertyId(1)]
        ulong ReferenceId { get; set; }

        IInterfaceSchema NamespaceSnapshotModelInterfaceSchema { get; }
    }
}
