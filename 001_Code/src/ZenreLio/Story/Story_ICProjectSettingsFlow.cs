/*
 * Declares contract 55 for flow project settings: a float grid size with its enforcement flag,
 * vertical and horizontal spacing sharing one enforcement flag, and a built-in script support
 * flag.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Story
{
    [InterfaceId(55)]
    public interface ICProjectSettingsFlow : IContract
    {
        [PropertyId(1)]
        float GridSize { get; set; }

        [PropertyId(2)]
        bool GridSizeEnforced { get; set; }

        [PropertyId(3)]
        float SpacingVertical { get; set; }

        [PropertyId(4)]
        float SpacingHorizontal { get; set; }

        [PropertyId(5)]
        bool SpacingEnforced { get; set; }

        [PropertyId(6)]
        bool BuiltInScriptSupport { get; set; }

        IInterfaceSchema ProjectSettingsFlowInterfaceSchema { get; }
    }
}
