// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;

namespace Elravo.ModelFramework.Chunk
{
    /// <summary>The change records of one order: replayed backwards to undo it and forwards to redo it.</summary>
    public class HierarchicalChunk
    {
        private readonly List<Record> mRecords = new List<Record>();

        internal bool IsEmpty
        {
            get { return mRecords.Count == 0; }
        }

        /// <summary>Adds a change; aDiscard(done) runs when the record leaves the history (done: its change is in effect).</summary>
        internal void Add(Action aUndo, Action aRedo, Action<bool> aDiscard)
        {
            mRecords.Add(new Record { Undo = aUndo, Redo = aRedo, Discard = aDiscard });
        }

        internal void Undo()
        {
            for (int i = mRecords.Count - 1; i >= 0; i--)
            {
                mRecords[i].Undo();
            }
        }

        internal void Redo()
        {
            foreach (var record in mRecords)
            {
                record.Redo();
            }
        }

        internal void Discard(bool aDone)
        {
            var records = mRecords.ToArray();
            mRecords.Clear();
            for (int i = records.Length - 1; i >= 0; i--)
            {
                records[i].Discard?.Invoke(aDone);
            }
        }

        private sealed class Record
        {
            public Action Undo;
            public Action Redo;
            public Action<bool> Discard;
        }
    }
}
