/*
 * Declares contract 42 for a jump: a dependency on its target model, a reference to the target
 * pin, and a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Story
{
    [InterfaceId(42)]
    public interface ICJump : IContract
    {
        [PropertyId(1)]
        ModelDependency Target { get; set; }

        [PropertyId(2)]
        ObservablePinReference TargetPinReference { get; set; }

        IInterfaceSchema JumpInterfaceSchema { get; }
    }
}
