// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework.Chunk;
using Elravo.ModelFramework.Custodian;
using Elravo.Wpf.Framework.Commands;

namespace Elravo.ModelFramework.MacroOrder
{
    /// <summary>A context of order recording: an order being executed or a side stack collecting orders.</summary>
    public interface IMacroOrderContext
    {
    }

    /// <summary>Context of work that is not recorded.</summary>
    public sealed class NullMacroOrderContext : IMacroOrderContext
    {
    }

    /// <summary>Recording of model changes into the open order, contexts and occluded (unrecorded) execution.</summary>
    public static class MacroOrderManager
    {
        private static readonly List<IMacroOrderContext> sContexts = new List<IMacroOrderContext>();
        private static int sOccluded;
        private static int sSilent;

        static MacroOrderManager()
        {
            Custodians.Instance.Recorder = aRecord => Record(aRecord.Undo, aRecord.Redo);
        }

        /// <summary>The records of the order being executed, null outside orders.</summary>
        internal static HierarchicalChunk OpenChunk { get; set; }

        /// <summary>True while recorded changes are replayed (undo, redo, rollback).</summary>
        internal static bool IsReplaying { get; private set; }

        internal static bool IsOccluded
        {
            get { return sOccluded > 0; }
        }

        /// <summary>Changes go into an open order now.</summary>
        internal static bool IsRecording
        {
            get { return OpenChunk != null && sOccluded == 0 && sSilent == 0; }
        }

        /// <summary>A change happened outside any recorded order since the last reset or checkpoint.</summary>
        internal static bool HasUnrecordedChanges { get; set; }

        internal static MacroOrderSideStack ActiveSideStack
        {
            get { return sContexts.OfType<MacroOrderSideStack>().LastOrDefault(); }
        }

        /// <summary>Runs aAction without recording its changes (they cannot be undone).</summary>
        public static void DoOccluded(Action aAction)
        {
            sOccluded++;
            try
            {
                aAction();
            }
            finally
            {
                sOccluded--;
            }
        }

        public static void PushMacroOrderContext(IMacroOrderContext aContext)
        {
            sContexts.Add(aContext);
        }

        /// <summary>Removes aContext and every context pushed after it.</summary>
        public static void ForcedPopMacroOrderContext(IMacroOrderContext aContext)
        {
            int index = sContexts.LastIndexOf(aContext);
            if (index >= 0)
            {
                sContexts.RemoveRange(index, sContexts.Count - index);
            }
        }

        /// <summary>Records one change into the open order; aDiscard(done) runs when the record leaves the history.</summary>
        internal static void Record(Action aUndo, Action aRedo, Action<bool> aDiscard = null)
        {
            if (sSilent > 0)
            {
                return;
            }
            if (IsRecording)
            {
                OpenChunk.Add(aUndo, aRedo, aDiscard);
            }
            else
            {
                HasUnrecordedChanges = true;
            }
        }

        /// <summary>Replays records (aReplay) with recording off and the custodians in undo/redo mode.</summary>
        internal static void Replay(Action aReplay)
        {
            bool wasReplaying = IsReplaying;
            IsReplaying = true;
            try
            {
                using (Custodians.Instance.PushMode(CustodianModes.UndoRedo))
                using (Custodians.Instance.PushState(CustodianStates.UndoRedo))
                {
                    Silently(aReplay);
                }
            }
            finally
            {
                IsReplaying = wasReplaying;
            }
        }

        /// <summary>Runs aAction without recording anything (replays, dropping records).</summary>
        internal static void Silently(Action aAction)
        {
            sSilent++;
            try
            {
                aAction();
            }
            finally
            {
                sSilent--;
            }
        }
    }

    /// <summary>A separate undo history that takes the orders it accepts while it is pushed as context.</summary>
    public class MacroOrderSideStack : IMacroOrderContext, IDisposable
    {
        internal readonly UndoHistory History = new UndoHistory();

        public bool CanUndoStep
        {
            get { return History.CanUndo; }
        }

        /// <summary>Offers a finished order to the side stack; true if the stack keeps it.</summary>
        public virtual bool PushContext(IMacroOrderContext aContext)
        {
            var order = aContext as WrappingOrder;
            if (order == null)
            {
                return false;
            }
            History.Push(new UndoHistory.Step(order, order.Chunk, order.IsPersistencyRelevant));
            return true;
        }

        /// <summary>Drops the side stack and its history (the changes stay in effect).</summary>
        public void Dispose()
        {
            MacroOrderManager.ForcedPopMacroOrderContext(this);
            if (History.Clear())
            {
                MacroOrderManager.HasUnrecordedChanges = true;
            }
        }
    }

    /// <summary>Side stack of an inline text edit.</summary>
    public class TextEditSideStack : MacroOrderSideStack
    {
    }
}
