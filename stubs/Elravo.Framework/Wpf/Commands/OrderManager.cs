// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Chunk;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.MacroOrder;
using Elravo.ModelFramework.Utils;
using ZalreZo.Manifests;

namespace Elravo.Wpf.Framework.Commands
{
    /// <summary>An undoable unit of work.</summary>
    public interface IOrder
    {
        /// <summary>Prepares the order for the selected items and the target.</summary>
        void CreateOrder(List<BusinessModel> aSelectedItems, HierarchicalModel aTargetModel);

        /// <summary>Does the order's work (its changes are recorded by the running transaction).</summary>
        void Execute();
    }

    /// <summary>The undo and redo history of committed orders, the save checkpoint and the order execution.</summary>
    public sealed class OrderManager
    {
        private readonly UndoHistory mHistory = new UndoHistory();
        private UndoHistory.Step mCheckpoint;
        private UndoHistory.Step mOpen;

        private OrderManager()
        {
            RuntimeHelpers.RunClassConstructor(typeof(MacroOrderManager).TypeHandle);
        }

        public static OrderManager Instance { get; } = new OrderManager();

        /// <summary>Raised after each committed (normal mode), undone or redone (undo/redo mode) order.</summary>
        public event Action<CustodianModes, IOrder> OnExecutedOrder;

        /// <summary>Forces "modified" until the next checkpoint.</summary>
        public bool IsNotAtCheckPointOverride { get; set; }

        public bool IsAtCheckpoint
        {
            get
            {
                var side = MacroOrderManager.ActiveSideStack;
                return !IsNotAtCheckPointOverride && !MacroOrderManager.HasUnrecordedChanges && mHistory.TopRelevant == mCheckpoint
                    && (side == null || side.History.TopRelevant == null);
            }
        }

        public bool CanUndo
        {
            get { return mOpen == null && (mHistory.CanUndo || (MacroOrderManager.ActiveSideStack?.History.CanUndo ?? false)); }
        }

        public bool CanRedo
        {
            get { return mOpen == null && (mHistory.CanRedo || (MacroOrderManager.ActiveSideStack?.History.CanRedo ?? false)); }
        }

        internal bool IsOrderOpen
        {
            get { return mOpen != null; }
        }

        /// <summary>Adds aPayload to the order being executed.</summary>
        public void AttachOrderPayload(object aPayload)
        {
            mOpen?.Payload.Add(aPayload);
        }

        /// <summary>Runs aAction without recording its changes.</summary>
        public void DoOccluded(Action aAction)
        {
            MacroOrderManager.DoOccluded(aAction);
        }

        /// <summary>Clears the history; the current state becomes the checkpoint.</summary>
        public void Reset()
        {
            mHistory.Clear();
            mCheckpoint = null;
            MacroOrderManager.HasUnrecordedChanges = false;
        }

        /// <summary>Undoes the last order of the active side stack, else of the main history.</summary>
        public bool Undo()
        {
            return Replay(true);
        }

        public bool Redo()
        {
            return Replay(false);
        }

        /// <summary>Marks the current state as saved.</summary>
        internal void SetCheckpoint()
        {
            mCheckpoint = mHistory.TopRelevant;
            IsNotAtCheckPointOverride = false;
            MacroOrderManager.HasUnrecordedChanges = false;
        }

        /// <summary>Executes aOrder as one transaction recorded into aChunk; rolls back and rethrows on failure.</summary>
        internal void Execute(IOrder aOrder, HierarchicalChunk aChunk, bool aIsPersistencyRelevant)
        {
            if (mOpen != null || MacroOrderManager.IsOccluded)
            {
                aOrder.Execute();
                return;
            }
            var step = new UndoHistory.Step(aOrder, aChunk, aIsPersistencyRelevant);
            mOpen = step;
            MacroOrderManager.OpenChunk = aChunk;
            try
            {
                aOrder.Execute();
            }
            catch (Exception)
            {
                Close();
                try
                {
                    MacroOrderManager.Replay(aChunk.Undo);
                    MacroOrderManager.Silently(() => aChunk.Discard(false));
                }
                catch (Exception rollbackError)
                {
                    ApplicationManifest.GetLogger().DumpException(rollbackError, "Rollback of order {0} failed", aOrder.GetType().Name);
                }
                throw;
            }
            Close();
            if (!aChunk.IsEmpty)
            {
                var side = MacroOrderManager.ActiveSideStack;
                var context = aOrder as IMacroOrderContext;
                if (side == null || context == null || !side.PushContext(context))
                {
                    mHistory.Push(step);
                }
            }
            OnExecutedOrder?.Invoke(CustodianModes.Normal, aOrder);
        }

        private void Close()
        {
            mOpen = null;
            MacroOrderManager.OpenChunk = null;
            Custodians.Instance.OperationFinished();
            HierarchicalModelHelper.EndIgnoreUnchaining();
        }

        private bool Replay(bool aUndo)
        {
            if (mOpen != null)
            {
                return false;
            }
            var side = MacroOrderManager.ActiveSideStack?.History;
            var history = side != null && (aUndo ? side.CanUndo : side.CanRedo) ? side : mHistory;
            var step = aUndo ? history.Undo() : history.Redo();
            if (step == null)
            {
                return false;
            }
            OnExecutedOrder?.Invoke(CustodianModes.UndoRedo, step.Order);
            return true;
        }
    }

    /// <summary>Done and undone orders with their change records.</summary>
    internal sealed class UndoHistory
    {
        private readonly List<Step> mDone = new List<Step>();
        private readonly List<Step> mUndone = new List<Step>();

        internal bool CanUndo
        {
            get { return mDone.Count > 0; }
        }

        internal bool CanRedo
        {
            get { return mUndone.Count > 0; }
        }

        internal Step TopRelevant
        {
            get { return mDone.LastOrDefault(s => s.IsPersistencyRelevant); }
        }

        internal void Push(Step aStep)
        {
            mDone.Add(aStep);
            Drop(mUndone, false);
        }

        internal Step Undo()
        {
            return Move(mDone, mUndone, true);
        }

        internal Step Redo()
        {
            return Move(mUndone, mDone, false);
        }

        /// <summary>Drops all orders; true if an order whose changes stay in effect was persistency relevant.</summary>
        internal bool Clear()
        {
            bool relevant = TopRelevant != null;
            Drop(mDone, true);
            Drop(mUndone, false);
            return relevant;
        }

        private static Step Move(List<Step> aFrom, List<Step> aTo, bool aUndo)
        {
            if (aFrom.Count == 0)
            {
                return null;
            }
            var step = aFrom[aFrom.Count - 1];
            aFrom.RemoveAt(aFrom.Count - 1);
            aTo.Add(step);
            MacroOrderManager.Replay(aUndo ? (Action)step.Chunk.Undo : step.Chunk.Redo);
            return step;
        }

        private static void Drop(List<Step> aSteps, bool aDone)
        {
            var steps = aSteps.ToArray();
            aSteps.Clear();
            MacroOrderManager.Silently(() =>
            {
                for (int i = steps.Length - 1; i >= 0; i--)
                {
                    steps[i].Chunk.Discard(aDone);
                }
            });
        }

        internal sealed class Step
        {
            public Step(IOrder aOrder, HierarchicalChunk aChunk, bool aIsPersistencyRelevant)
            {
                Order = aOrder;
                Chunk = aChunk;
                IsPersistencyRelevant = aIsPersistencyRelevant;
            }

            public IOrder Order { get; }
            public HierarchicalChunk Chunk { get; }
            public bool IsPersistencyRelevant { get; }
            public List<object> Payload { get; } = new List<object>();
        }
    }
}
