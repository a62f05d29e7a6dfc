using System;

namespace ZalreZo.StaticUtils
{
    public static class HashUtils
    {
        /// <summary>
        /// A random 32-bit value (the hash of a new Guid), e.g. for short ids.
        /// </summary>
        public static uint GetGuidHash()
        {
            // unchecked keeps negative hash codes wrapping to large values, even in checked
            // builds.
            return unchecked((uint)Guid.NewGuid().GetHashCode());
        }
    }
}
