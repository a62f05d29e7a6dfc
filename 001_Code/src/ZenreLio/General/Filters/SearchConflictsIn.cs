using System;

namespace ZenreLio.General.Filters
{
  /// <summary>
  /// Which conflicts the FindConflictsFilter finds.
  /// </summary>
  [Flags]
  public enum SearchConflictsIn
  {
    /// <summary>
    /// Each value is a separate bit, so several can be combined with OR.
    /// </summary>
    FeatureValues = 0x01,
    Missing2dAssets = 0x02,
    DuplicatedTechnicalName = 0x04,
    BrokenReferences = 0x08,
    BrokenScript = 0x10
  }
}
