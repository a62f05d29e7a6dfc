/*
 * Gives each of three model interfaces (type layouts, object data layout, type selection) a
 * property-name constant, a numbered property enum and a schema lookup. Each lookup casts the
 * model to its interface and indexes that interface's schema Properties by the enum value. Each
 * enum starts at 1, so the one property of each interface is read at index 1.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
  public static class CTypeLayouts
  {
    public const string TypeLayoutsProperty = "TypeLayouts";

    public enum Properties
    {
      TypeLayouts = 1,
    }

    public static PropertySchema GetProperty( BaseModel aModel, Properties aProperty )
    {
      var lInterface = aModel as ICTypeLayouts;
      return lInterface == null ? null : lInterface.TypeLayoutsInterfaceSchema.Properties[(int)aProperty];
    }
  }

  public static class CObjectDataLayout
  {
    public const string UseObjectTypeInheritanceProperty = "UseObjectTypeInheritance";

    public enum Properties
    {
      UseObjectTypeInheritance = 1,
    }

    public static PropertySchema GetProperty( BaseModel aModel, Properties aProperty )
    {
      var lInterface = aModel as ICObjectDataLayout;
      // A model without ICObjectDataLayout yields null; UseObjectTypeInheritance = 1 reads
      // Properties[1].
      return lInterface == null ? null : lInterface.ObjectDataLayoutInterfaceSchema.Properties[(int)aProperty];
    }
  }

  public static class CTypeSelection
  {
    public const string TypeSelectionProperty = "TypeSelection";

    public enum Properties
    {
      TypeSelection = 1,
    }

    public static PropertySchema GetProperty( BaseModel aModel, Properties aProperty )
    {
      var lInterface = aModel as ICTypeSelection;
      // Returns null for a model that does not implement ICTypeSelection.
      return lInterface == null ? null : lInterface.TypeSelectionInterfaceSchema.Properties[(int)aProperty];
    }
  }
}
