/*
 * Maps a model to one property schema of its enum trait value definition interface, using a
 * Properties enum value as a list index, and holds the property name strings.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.General.ModelCustomization
{
  #region CEnumTraitValueDefinition

  public class CEnumTraitValueDefinition
  {
    public const string EntriesProperty = "Entries";
    public const string NextInternalEntryIndexProperty = "NextInternalEntryIndex";

    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      ICEnumTraitValueDefinition lModel = aModel as ICEnumTraitValueDefinition;
      return lModel == null ? null : lModel.EnumTraitValueDefinitionInterfaceSchema.Properties[(int)aProperty] as PropertySchema;
    }
    #region enums

    /// <summary>
    /// Values start at 1, so Entries reads Properties[1].
    /// </summary>
    public enum Properties
    {
      Entries = 1,
      NextInternalEntryIndex = 2,
    }
    #endregion // enums
  }

  #endregion // CEnumTraitValueDefinition
}
