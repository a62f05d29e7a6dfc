using System;

namespace ZenreLio.Tools
{
    /// <summary>
    /// Defines the element types the logical snapshot emitter should emitt the current values for
    /// </summary>
    [Flags]
    public enum EmitterOptions
    {
        /// <summary>
        /// Each member is a distinct bit, so options combine with |. All must be extended whenever
        /// a new bit is added.
        /// </summary>
        EnumerateJourneyPoints = 0x01,
        EnumeratePins = 0x02,
        EnumerateVariables = 0x04,
        EnumerateAnchors = 0x08,
        All = EnumerateJourneyPoints | EnumeratePins | EnumerateVariables | EnumerateAnchors
    }
}
