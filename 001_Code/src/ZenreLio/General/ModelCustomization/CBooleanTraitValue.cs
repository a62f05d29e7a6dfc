/*
 * Holds the property-name constant for the boolean trait value and a lookup for its schema
 * property, indexed by the Properties enum.
 */
#region

using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

#endregion

namespace ZenreLio.General.ModelCustomization
{
  public class CBooleanTraitValue
  {
    #region Members

    public const string DisplayAsComboboxProperty = "DisplayAsCombobox";

    #endregion

    #region Methods

    public static PropertySchema GetProperty(BaseModel aModel)
    {
      var ibt = aModel as ICBooleanTraitValue;
      // Always returns the DisplayAsCombobox entry (index 2), or null for models not implementing
      // ICBooleanTraitValue.
      return ibt != null
               ? ibt.BooleanTraitValueInterfaceSchema.Properties[(int) Properties.DisplayAsCombobox]
               : null;
    }

    #endregion

    public enum Properties
    {
      Value = 1,
      DisplayAsCombobox = 2
    }
  }
}
