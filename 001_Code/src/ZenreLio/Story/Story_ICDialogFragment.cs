/*
 * Declares contract 39 for a dialogue fragment: preview text, stage directions, a dependency on
 * its entity model, and a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Story
{
    [InterfaceId(39)]
    public interface ICDialogFragment : IContract
    {
        [PropertyId(1)]
        string PreviewText { get; set; }

        [PropertyId(2)]
        string StageDirections { get; set; }

        [PropertyId(3)]
        ModelDependency Entity { get; set; }

        IInterfaceSchema DialogFragmentInterfaceSchema { get; }
    }
}
