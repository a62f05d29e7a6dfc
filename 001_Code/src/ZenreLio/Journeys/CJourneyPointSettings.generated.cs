/*
 * Maps the journey point settings properties to names and to slots in a model's interface schema.
 * GetProperty turns an enum member into an index into the JourneyPointSettingsInterfaceSchema
 * property list of any model that implements ICJourneyPointSettings.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.Journeys
{
  public class CJourneyPointSettings
  {
    public const string BackgroundColorModeProperty = "BackgroundColorMode";
    public const string BackgroundColorProperty = "BackgroundColor";
    public const string BackgroundImageModeProperty = "BackgroundImageMode";
    public const string BackgroundColorGradientModeProperty = "BackgroundColorGradientMode";
    public const string BackgroundImageProperty = "BackgroundImage";
    public const string BackgroundImagePositioningModeProperty = "BackgroundImagePositioningMode";
    public const string DurationModeProperty = "DurationMode";
    public const string DurationProperty = "Duration";

    /// <summary>
    /// Returns null when the model does not implement the interface; otherwise the enum value is
    /// the list index, so Duration reads slot 8 and BackgroundColorGradientMode reads slot 2,
    /// whatever the order of the name constants above.
    /// </summary>
    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      ICJourneyPointSettings lInterface = aModel as ICJourneyPointSettings;
      return lInterface == null ? null : (PropertySchema) lInterface.JourneyPointSettingsInterfaceSchema.Properties[(int) aProperty];
    }

    public enum Properties : int
    {
      BackgroundColorMode = 1,
      BackgroundColorGradientMode = 2,
      BackgroundColor = 3,
      BackgroundImageMode = 4,
      BackgroundImage = 5,
      BackgroundImagePositioningMode = 6,
      DurationMode = 7,
      Duration = 8,
    }
  }
}
