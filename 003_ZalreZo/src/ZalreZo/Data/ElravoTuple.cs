/*
 * Mutable pair of two values; being Serializable, it serializes only when both item types are
 * serializable.
 */
using System;

namespace ZalreZo.Data
{
    /// <summary>
    /// A serializable pair of values.
    /// </summary>
    [Serializable]
    public class ElravoTuple<T1, T2>
    {
        public ElravoTuple(T1 aItem1, T2 aItem2)
        {
            Item1 = aItem1;
            Item2 = aItem2;
        }

        public T1 Item1 { get; set; }

        public T2 Item2 { get; set; }
    }
}
