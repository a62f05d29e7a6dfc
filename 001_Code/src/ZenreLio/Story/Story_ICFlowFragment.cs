/*
 * Declares contract 40 for flow fragments, with the same split height property that contract 38
 * declares, plus a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Story
{
    [InterfaceId(40)]
    public interface ICFlowFragment : IContract
    {
        [PropertyId(1)]
        double AttachmentsStripSplitHeight { get; set; }

        IInterfaceSchema FlowFragmentInterfaceSchema { get; }
    }
}
