/*
 * Declares contract 38 for dialogs, holding a double attachments strip split height and a schema
 * getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Story
{
    [InterfaceId(38)]
    public interface ICDialog : IContract
    {
        [PropertyId(1)]
        double AttachmentsStripSplitHeight { get; set; }

        IInterfaceSchema DialogInterfaceSchema { get; }
    }
}
