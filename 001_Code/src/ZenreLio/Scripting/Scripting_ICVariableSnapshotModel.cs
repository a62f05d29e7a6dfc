/*
 * Declares contract 131 for a variable snapshot holding one unsigned 64-bit ReferenceId as
 * property 1, like the namespace snapshot contract.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Scripting
{
    [InterfaceId(131)]
    public interface ICVariableSnapshotModel : IContract
    {
        [PropertyId(1)]
        ulong ReferenceId { get; set; }

        IInterfaceSchema VariableSnapshotModelInterfaceSchema { get; }
    }
}
