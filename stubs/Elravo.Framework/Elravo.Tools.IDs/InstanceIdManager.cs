// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Elravo.Tools.IDs
{
    /// <summary>Runtime ids (ulong) of persistent identities (Guid); temporary ids have the top bit set.</summary>
    public static class InstanceIdManager
    {
        private const ulong cTemporaryBit = 0x8000000000000000UL;

        private static readonly Dictionary<ulong, Guid> sGuids = new Dictionary<ulong, Guid>();
        private static readonly object sLock = new object();
        private static long sTemporaryCounter;

        /// <summary>Deterministic id of a guid (first 8 bytes XOR last 8, top bit cleared), recorded for the reverse lookup.</summary>
        public static ulong MapPermanentGuid(Guid aGuid)
        {
            byte[] vBytes = aGuid.ToByteArray();
            ulong vId = (BitConverter.ToUInt64(vBytes, 0) ^ BitConverter.ToUInt64(vBytes, 8)) & ~cTemporaryBit;
            if (vId == 0)
            {
                vId = 1;
            }
            lock (sLock)
            {
                if (sGuids.TryGetValue(vId, out Guid vKnown))
                {
                    if (vKnown != aGuid)
                    {
                        throw new InvalidOperationException(string.Format("Id {0} of {1} is taken by {2}", vId, aGuid, vKnown));
                    }
                }
                else
                {
                    sGuids.Add(vId, aGuid);
                }
            }
            return vId;
        }

        /// <summary>Id of a fixed singleton model (folders, basic types).</summary>
        public static ulong CreateFixedId(Guid aGuid)
        {
            return MapPermanentGuid(aGuid);
        }

        public static ulong GetFixedId(Guid aGuid)
        {
            return MapPermanentGuid(aGuid);
        }

        /// <summary>Guid an id was made from, or Guid.Empty.</summary>
        public static Guid GetOriginalGuid(ulong aId)
        {
            lock (sLock)
            {
                return sGuids.TryGetValue(aId, out Guid vGuid) ? vGuid : Guid.Empty;
            }
        }

        internal static bool IsTemporaryId(ulong aId)
        {
            return (aId & cTemporaryBit) != 0;
        }

        /// <summary>Id that is never persisted and has no guid.</summary>
        public static ulong GetNextTemporaryId()
        {
            return cTemporaryBit | (ulong)Interlocked.Increment(ref sTemporaryCounter);
        }
    }
}
