// Replacement of the maker's framework (the Expresso scripting engine), written from this project's callers.
using System.Collections.Generic;
using System.Linq;
using Access.Base;

namespace Access
{
    public enum RepositoryFlags
    {
        None = 0,
        /// <summary>An independent store of its own.</summary>
        Daughter = 1
    }

    /// <summary>The engine's variable stores by id; one of them is active, the scripts act on it.</summary>
    public static class Repository
    {
        internal static readonly object sLock = new object();
        private static readonly Dictionary<byte, VariableStore> sStores = new Dictionary<byte, VariableStore> { { 0, new VariableStore() } };
        private static byte sActiveId;

        internal static VariableStore Active
        {
            get { return sStores[sActiveId]; }
        }

        public static byte GetActiveRepositoryId()
        {
            lock (sLock)
            {
                return sActiveId;
            }
        }

        /// <summary>Creates (or empties) the store with the given id; the active store stays active.</summary>
        public static void Create(RepositoryFlags aFlags, byte aId)
        {
            lock (sLock)
            {
                sStores[aId] = new VariableStore();
            }
        }

        /// <summary>Makes the store with the given id active (an empty one is made if there is none).</summary>
        public static void Switch(byte aId)
        {
            lock (sLock)
            {
                if (!sStores.ContainsKey(aId))
                {
                    sStores[aId] = new VariableStore();
                }
                sActiveId = aId;
            }
        }

        /// <summary>Empties the active store.</summary>
        public static void Clear()
        {
            lock (sLock)
            {
                Active.Namespaces.Clear();
            }
        }

        /// <summary>Drops all stores; an empty store 0 is left active.</summary>
        public static void ReleaseAll()
        {
            lock (sLock)
            {
                sStores.Clear();
                sStores[0] = new VariableStore();
                sActiveId = 0;
            }
        }
    }

    /// <summary>Namespaces of variables ("ns.var").</summary>
    internal class VariableStore
    {
        public readonly Dictionary<string, Dictionary<string, Variable>> Namespaces = new Dictionary<string, Dictionary<string, Variable>>();

        public VariableStore Clone()
        {
            var lClone = new VariableStore();
            foreach (var lNs in Namespaces)
            {
                lClone.Namespaces[lNs.Key] = new Dictionary<string, Variable>(lNs.Value);
            }
            return lClone;
        }

        public void RestoreFrom(VariableStore aOther)
        {
            Namespaces.Clear();
            foreach (var lNs in aOther.Namespaces)
            {
                Namespaces[lNs.Key] = new Dictionary<string, Variable>(lNs.Value);
            }
        }

        public static void Split(string aFullName, out string aNamespace, out string aName)
        {
            int lDot = aFullName.IndexOf('.');
            aNamespace = lDot < 0 ? string.Empty : aFullName.Substring(0, lDot);
            aName = lDot < 0 ? aFullName : aFullName.Substring(lDot + 1);
        }

        public Variable Get(string aFullName)
        {
            string lNs, lName;
            Split(aFullName, out lNs, out lName);
            Dictionary<string, Variable> lVars;
            Variable lVar;
            return Namespaces.TryGetValue(lNs, out lVars) && lVars.TryGetValue(lName, out lVar) ? lVar : null;
        }

        /// <summary>Stores the value (creating the namespace if needed) and returns the value stored before (undefined if none).</summary>
        public Variable Set(string aFullName, Variable aValue)
        {
            string lNs, lName;
            Split(aFullName, out lNs, out lName);
            Dictionary<string, Variable> lVars;
            if (!Namespaces.TryGetValue(lNs, out lVars))
            {
                Namespaces[lNs] = lVars = new Dictionary<string, Variable>();
            }
            Variable lOld;
            lVars.TryGetValue(lName, out lOld);
            lVars[lName] = aValue ?? new Variable();
            return lOld ?? new Variable();
        }

        public bool HasNamespace(string aNamespace)
        {
            return Namespaces.ContainsKey(aNamespace);
        }

        public IEnumerable<string> NamesOf(string aNamespace)
        {
            Dictionary<string, Variable> lVars;
            return Namespaces.TryGetValue(aNamespace, out lVars) ? lVars.Keys.ToList() : new List<string>();
        }
    }
}
