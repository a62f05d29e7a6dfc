/*
 * Declares contract 106 with the same section settings dictionary, keyed by diagram item
 * reference, that contract 53 declares.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Notes
{
    [InterfaceId(106)]
    public interface ICSectionSettings : IContract
    {
        [PropertyId(1)]
        CustodianObservableModelDictionary<ModelReference<DiagramItem>, Notes.SectionSettings> SectionSettings { get; set; }

        IInterfaceSchema SectionSettingsInterfaceSchema { get; }
    }
}
