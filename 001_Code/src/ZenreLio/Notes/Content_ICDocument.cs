/*
 * Declares contract 53 for a document whose section settings are kept in a dictionary keyed by
 * diagram item reference.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Notes
{
    [InterfaceId(53)]
    public interface ICDocument : IContract
    {
        [PropertyId(1)]
        CustodianObservableModelDictionary<ModelReference<DiagramItem>, Notes.SectionSettings> SectionSettings { get; set; }

        IInterfaceSchema DocumentInterfaceSchema { get; }
    }
}
