using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalreZo.StaticUtils
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// True if aValue equals one of aCandidates.
        /// </summary>
        public static bool IsAnyOf<T>(this T aValue, params T[] aCandidates)
        {
            return aCandidates.Contains(aValue);
        }

        /// <summary>
        /// The single-bit flags set in aFlags (a [Flags] enum value), lowest first.
        /// </summary>
        public static IEnumerable<TEnum> GetFlagSetIterator<TEnum>(this TEnum aFlags) where TEnum : struct
        {
            // For signed enums, negative values make this conversion throw on first enumeration.
            ulong lBits = Convert.ToUInt64(aFlags);
            for (int i = 0; i < 64; i++)
            {
                ulong lBit = 1UL << i;
                if ((lBits & lBit) != 0)
                {
                    yield return (TEnum)Enum.ToObject(typeof(TEnum), lBit);
                }
            }
        }
    }
}
