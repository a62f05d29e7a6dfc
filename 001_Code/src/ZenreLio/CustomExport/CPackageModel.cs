/*
 * Gives named constants and numbered keys for the package-model properties, and looks up a
 * property's schema from a model through its ICPackageModel interface schema.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
  public static class CPackageModel
  {
    public const string DescriptionProperty = "Description";
    public const string EnabledProperty = "Enabled";
    public const string ObjectSelectionProperty = "ObjectSelection";
    public const string SortOrderProperty = "SortOrder";

    public enum Properties
    {
      Description = 1,
      Enabled = 2,
      ObjectSelection = 3,
      SortOrder = 4,
    }

    public static PropertySchema GetProperty( BaseModel aModel, Properties aProperty )
    {
      var lInterface = aModel as ICPackageModel;
      // Returns null when aModel does not implement ICPackageModel; otherwise the enum value is
      // the index, so SortOrder reads Properties[4].
      return lInterface == null ? null : lInterface.PackageModelInterfaceSchema.Properties[(int)aProperty];
    }
  }
}
