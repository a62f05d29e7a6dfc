// Replacement of the maker's framework, written from this project's callers.
using System.Collections.Generic;

namespace Elravo.Wpf.Framework.Commands
{
    /// <summary>The change history shown to the user (display only, not undoable).</summary>
    public static class ChangeTrackingManager
    {
        private static readonly List<History.Entry> sEntries = new List<History.Entry>();

        internal static IReadOnlyList<History.Entry> Entries
        {
            get { return sEntries; }
        }

        public static void AddHistoryEntry(History.Entry aEntry)
        {
            sEntries.Add(aEntry);
        }

        public class History
        {
            public class Entry
            {
                public enum ActionTypes
                {
                    Modified,
                    ChangePropertyValue
                }

                /// <param name="aIndex">index of the changed element, -1 for the object itself</param>
                public Entry(int aIndex, ActionTypes aActionType, object aOldValue, object aNewValue)
                {
                    Index = aIndex;
                    ActionType = aActionType;
                    OldValue = aOldValue;
                    NewValue = aNewValue;
                }

                public int Index { get; }
                public ActionTypes ActionType { get; }
                public object OldValue { get; }
                public object NewValue { get; }
            }
        }
    }

    /// <summary>The in-process copy buffer of the editor.</summary>
    public sealed class Clipboard
    {
        public static Clipboard Instance { get; } = new Clipboard();

        /// <summary>Copied models and data kept inside the process.</summary>
        internal object PrivateData { get; set; }

        public void ClearPrivateData()
        {
            PrivateData = null;
        }
    }
}
