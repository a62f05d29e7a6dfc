/*
 * Holds the property-name constants of the trait value interface and looks up a property's schema
 * through its enum. A model that doesn't implement ICTraitValue yields null instead of a schema.
 */
using System.Windows;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Utils;
using Elravo.LayeredTraits;

namespace ZenreLio.General.ModelCustomization
{
  public class CTraitValue
  {
    public const string ValueProperty = "Value";
    public const string NameLIdProperty = "NameLId";
    public const string LocalizedNameProperty = "LocalizedName";
    public const string TechnicalNameProperty = "TechnicalName";
    public const string NameLocalizationModeProperty = "NameLocalizationMode";
    public const string TooltipTextProperty = "TooltipText";
    public const string IsMandatoryProperty = "IsMandatory";
    public const string ExportPolicyProperty = "ExportPolicy";
    public const string GridWidthProperty = "GridWidth";
    public const string GridHeightProperty = "GridHeight";
    public const string PreviewIndexProperty = "PreviewIndex";
    public const string PropertyValidatorTypesProperty = "PropertyValidatorTypes";
    public const string ValidatorTypesProperty = "ValidatorTypes";
    /// <summary>
    /// Numbering starts at 2, so NameLId is index 2 and ValidatorTypes index 13. ValueProperty has
    /// no member here, so GetProperty can't look it up.
    /// </summary>
    public enum Properties
    {
      NameLId = 2,
      LocalizedName,
      TechnicalName,
      NameLocalizationMode,
      TooltipText,
      IsMandatory,
      ExportPolicy,
      GridWidth,
      GridHeight,
      PreviewIndex,
      PropertyValidatorTypes,
      ValidatorTypes,
    }

    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      var lInterface = aModel as ICTraitValue;
      // The cast enum value indexes the schema's Properties list directly, with no range check.
      return lInterface == null ? null : lInterface.TraitValueInterfaceSchema.Properties[(int)aProperty];
    }
  }
}
