using System;

namespace ZenreLio.General.Filters
{
  /// <summary>
  /// Where the TextFilter looks for its text.
  /// </summary>
  [Flags]
  public enum SearchTextIn
  {
    /// <summary>
    /// Each value is a separate bit, so several can be combined with OR.
    /// </summary>
    DisplayName = 0x01,
    DisplayText = 0x02,
    FeatureValues = 0x04,
    ScriptingCode = 0x08,
    TechnicalNamesAndReferences = 0x10
  }
}
