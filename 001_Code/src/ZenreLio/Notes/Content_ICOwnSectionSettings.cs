/*
 * Declares contract 109 holding a single settable OwnSectionSettings value as property 1, plus a
 * schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Notes
{
    [InterfaceId(109)]
    public interface ICOwnSectionSettings : IContract
    {
        [PropertyId(1)]
        Notes.OwnSectionSettings OwnSectionSettings { get; set; }

        IInterfaceSchema OwnSectionSettingsInterfaceSchema { get; }
    }
}
