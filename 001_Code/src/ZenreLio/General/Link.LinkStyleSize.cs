/*
 * Adds LinkStyleSize to Link, typed as LocationMarkerSizes and exposed to the API under its own
 * name. Reads return the field. Writes go to the custodian with the old value, the new value and a
 * lambda that assigns the field.
 */
namespace ZenreLio.General

{
	using ZenreLio.General.ModelCustomization;
	using Elravo.ModelFramework;
	using Elravo.ModelFramework.Custodian;
	using Elravo.ModelFramework.Schema;
	using Elravo.ModelFramework.Types;
	using ZenreLio.Worlds;
	using Elravo.ModelFramework.Attributes;
	using Elravo.ModelFramework.Messaging;
	using Elravo.Tools.Messages;
	using Linq = System.Linq;
	using Elravo.Unity.QueryableModels.Playnow;
	using Elravo.ModelFramework.Localization;
	using ZalreZo;
	using Elravo.ModelFramework.Exceptions;
	using ZenreLio.Tools;
	using Elravo.ModelFramework.Collections;
	using Elravo.Tools.StaticUtils;
	using Elravo.Localization;
  
  public partial class Link
  {
    /// <summary>
    /// Has no initializer, so a new Link starts at the enum's zero value.
    /// </summary>
    private LocationMarkerSizes mLinkStyleSize;

    [ApiExposedProperty("LinkStyleSize", true)]
    public LocationMarkerSizes LinkStyleSize
    {
      get
      {
        return mLinkStyleSize;
      }
      set
      {
        Custodians.Instance.SettingValue<LocationMarkerSizes>(this, "LinkStyleSize", mLinkStyleSize, value, aVal => mLinkStyleSize = aVal);
      }
    }
  }  
}
