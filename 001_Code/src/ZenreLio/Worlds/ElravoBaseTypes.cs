namespace ZenreLio.Worlds {
        /// <summary>
        /// This class holds the property name constants, the numeric property ids and the interface
        /// id of the ICLinkStyleSettings schema. Each name constant holds the same text as its enum
        /// member name.
        /// </summary>
        public class CLinkStyleSettings {
        	/// <summary>Property name constant of Link Style Kind. </summary>
        	public const string LinkStyleKindProperty = "LinkStyleKind";
        	
            /// <summary>Property name constant of Link Style Size. </summary>
        	public const string LinkStyleSizeProperty = "LinkStyleSize";
        	
        	/// <summary> Properties of LinkStyleSettings. </summary>
        	public enum Properties
        	{
        		/// <summary>Property id of Link Style Kind. </summary>
        		LinkStyleKind = 1,
        		/// <summary>Property id of Link Style Size. </summary>
        		LinkStyleSize = 2,
        	}
        	/// <summary>The interface id of the ICLinkStyleSettings schema. </summary>
        	public const ushort InterfaceId = 133;
        	/// <summary>
        	/// Returns the PropertySchema of a property of the ICLinkStyleSettings schema by model and Properties enum.
        	/// </summary>
        	/// <returns>
        	/// Returns null if the model was NULL or not type of ICLinkStyleSettings.
        	/// </returns>
        	public static Elravo.ModelFramework.Schema.PropertySchema GetProperty(Elravo.ModelFramework.BaseModel aModel, Properties aProperty) {
        		// "as" yields null both for a null aModel and for a model that does not implement
        		// ICLinkStyleSettings, so both cases fall into the null branch below.
        		ZenreLio.Worlds.ICLinkStyleSettings model = aModel as ZenreLio.Worlds.ICLinkStyleSettings;
        		// The assert runs only in debug builds. In a release build a null aModel goes on,
        		// and the "as" cast above has already turned it into a null model, so the method
        		// returns null instead of throwing.
        		System.Diagnostics.Debug.Assert(aModel != null);
        		// The enum value is used as the index into the schema's Properties collection as
        		// it stands, so LinkStyleKind = 1 reads element 1 and LinkStyleSize = 2 reads
        		// element 2. Renumbering the enum changes which schema entry is returned.
        		return (Elravo.ModelFramework.Schema.PropertySchema)(model == null ? null : model.LinkStyleSettingsInterfaceSchema.Properties[(int)aProperty]);
        	}
        }
}
namespace ZenreLio.Worlds {
        /// <summary>
        /// This class has static members only. It maps Properties values to the schema entries of a
        /// model that implements ICSpotStyleSettings.
        /// </summary>
        public class CSpotStyleSettings {
        	/// <summary>Property name constant of Spot Style Kind. </summary>
        	public const string SpotStyleKindProperty = "SpotStyleKind";
        	
            /// <summary>Property name constant of Spot Style Size. </summary>
        	public const string SpotStyleSizeProperty = "SpotStyleSize";
        	
        	/// <summary> Properties of SpotStyleSettings. </summary>
        	public enum Properties
        	{
        		/// <summary>Property id of Link Style Kind. </summary>
        		LinkStyleKind = 1,
        		/// <summary>Property id of Link Style Size. </summary>
        		LinkStyleSize = 2,
        	}
        	/// <summary>The interface id of the ICSpotStyleSettings schema. </summary>
        	public const ushort InterfaceId = 134;
        	/// <summary>
        	/// Returns the PropertySchema of a property of the ICSpotStyleSettings schema by model and Properties enum.
        	/// </summary>
        	/// <returns>
        	/// Returns null if the model was NULL or not type of ICSpotStyleSettings.
        	/// </returns>
        	public static Elravo.ModelFramework.Schema.PropertySchema GetProperty(Elravo.ModelFramework.BaseModel aModel, Properties aProperty) {
        		// A model that does not implement ICSpotStyleSettings also yields null here, so
        		// the result is null and no exception is thrown.
        		ZenreLio.Worlds.ICSpotStyleSettings model = aModel as ZenreLio.Worlds.ICSpotStyleSettings;
        		// The assert is checked only in debug builds. In a release build a null aModel
        		// returns null through the cast above.
        		System.Diagnostics.Debug.Assert(aModel != null);
        		// SpotStyleKind and SpotStyleSize are looked up by the numeric value of the enum
        		// member passed in, 1 or 2. The member name plays no part in the lookup.
        		return (Elravo.ModelFramework.Schema.PropertySchema)(model == null ? null : model.SpotStyleSettingsInterfaceSchema.Properties[(int)aProperty]);
        	}
        }
}
// this file was generated and will be overwritten later, any changes will be lost!
namespace ZenreLio.Worlds {
        /// <summary>
        /// This class holds one name constant and one id per property, 21 in all, covering the
        /// Link, Spot, Zone, Path, Image and Text defaults. Each constant's text equals the
        /// matching enum member name.
        /// </summary>
        public class CLocationCustomizableDisplayingDefaults {
        	/// <summary>Property name constant of Show display name for Link. </summary>
        	public const string ShowDisplayNameForLinkProperty = "ShowDisplayNameForLink";
        	
            /// <summary>Property name constant of Show display name for Spot. </summary>
        	public const string ShowDisplayNameForSpotProperty = "ShowDisplayNameForSpot";
        	
            /// <summary>Property name constant of Show display name for Zone. </summary>
        	public const string ShowDisplayNameForZoneProperty = "ShowDisplayNameForZone";
        	
            /// <summary>Property name constant of Show display name for Path. </summary>
        	public const string ShowDisplayNameForPathProperty = "ShowDisplayNameForPath";
        	
            /// <summary>Property name constant of Show display name for Image. </summary>
        	public const string ShowDisplayNameForImageProperty = "ShowDisplayNameForImage";
        	
            /// <summary>Property name constant of Display name color for Link. </summary>
        	public const string DisplayNameColorForLinkProperty = "DisplayNameColorForLink";
        	
            /// <summary>Property name constant of Display name color for Spot. </summary>
        	public const string DisplayNameColorForSpotProperty = "DisplayNameColorForSpot";
        	
            /// <summary>Property name constant of Display name color for Zone. </summary>
        	public const string DisplayNameColorForZoneProperty = "DisplayNameColorForZone";
        	
            /// <summary>Property name constant of Display name color for Path. </summary>
        	public const string DisplayNameColorForPathProperty = "DisplayNameColorForPath";
        	
            /// <summary>Property name constant of Display name color for Image. </summary>
        	public const string DisplayNameColorForImageProperty = "DisplayNameColorForImage";
        	
            /// <summary>Property name constant of Display name size for Link. </summary>
        	public const string DisplayNameSizeForLinkProperty = "DisplayNameSizeForLink";
        	
            /// <summary>Property name constant of Display name size for Spot. </summary>
        	public const string DisplayNameSizeForSpotProperty = "DisplayNameSizeForSpot";
        	
            /// <summary>Property name constant of Display name size for Zone. </summary>
        	public const string DisplayNameSizeForZoneProperty = "DisplayNameSizeForZone";
        	
            /// <summary>Property name constant of Display name size for Path. </summary>
        	public const string DisplayNameSizeForPathProperty = "DisplayNameSizeForPath";
        	
            /// <summary>Property name constant of Display name size for Image. </summary>
        	public const string DisplayNameSizeForImageProperty = "DisplayNameSizeForImage";
        	
            /// <summary>Property name constant of Drop shadow for Link. </summary>
        	public const string DropShadowForLinkProperty = "DropShadowForLink";
        	
            /// <summary>Property name constant of Drop shadow for Spot. </summary>
        	public const string DropShadowForSpotProperty = "DropShadowForSpot";
        	
            /// <summary>Property name constant of Drop shadow for Zone. </summary>
        	public const string DropShadowForZoneProperty = "DropShadowForZone";
        	
            /// <summary>Property name constant of Drop shadow for Path. </summary>
        	public const string DropShadowForPathProperty = "DropShadowForPath";
        	
            /// <summary>Property name constant of Drop shadow for Image. </summary>
        	public const string DropShadowForImageProperty = "DropShadowForImage";
        	
            /// <summary>Property name constant of Drop shadow for Text. </summary>
        	public const string DropShadowForTextProperty = "DropShadowForText";
        	
        	/// <summary> Properties of LocationCustomizableDisplayingDefaults. </summary>
        	public enum Properties
        	{
        		/// <summary>Property id of Show display name for Link. </summary>
        		ShowDisplayNameForLink = 1,
        		/// <summary>Property id of Show display name for Spot. </summary>
        		ShowDisplayNameForSpot = 2,
        		/// <summary>Property id of Show display name for Zone. </summary>
        		ShowDisplayNameForZone = 3,
        		/// <summary>Property id of Show display name for Path. </summary>
        		ShowDisplayNameForPath = 4,
        		/// <summary>Property id of Show display name for Image. </summary>
        		ShowDisplayNameForImage = 5,
        		/// <summary>Property id of Display name color for Link. </summary>
        		DisplayNameColorForLink = 6,
        		/// <summary>Property id of Display name color for Spot. </summary>
        		DisplayNameColorForSpot = 7,
        		/// <summary>Property id of Display name color for Zone. </summary>
        		DisplayNameColorForZone = 8,
        		/// <summary>Property id of Display name color for Path. </summary>
        		DisplayNameColorForPath = 9,
        		/// <summary>Property id of Display name color for Image. </summary>
        		DisplayNameColorForImage = 10,
        		/// <summary>Property id of Display name size for Link. </summary>
        		DisplayNameSizeForLink = 11,
        		/// <summary>Property id of Display name size for Spot. </summary>
        		DisplayNameSizeForSpot = 12,
        		/// <summary>Property id of Display name size for Zone. </summary>
        		DisplayNameSizeForZone = 13,
        		/// <summary>Property id of Display name size for Path. </summary>
        		DisplayNameSizeForPath = 14,
        		/// <summary>Property id of Display name size for Image. </summary>
        		DisplayNameSizeForImage = 15,
        		/// <summary>Property id of Drop shadow for Link. </summary>
        		DropShadowForLink = 16,
        		/// <summary>Property id of Drop shadow for Spot. </summary>
        		DropShadowForSpot = 17,
        		/// <summary>Property id of Drop shadow for Zone. </summary>
        		DropShadowForZone = 18,
        		/// <summary>Property id of Drop shadow for Path. </summary>
        		DropShadowForPath = 19,
        		/// <summary>Property id of Drop shadow for Image. </summary>
        		DropShadowForImage = 20,
        		/// <summary>Property id of Drop shadow for Text. </summary>
        		DropShadowForText = 21,
        	}
        	/// <summary>The interface id of the ICLocationCustomizableDisplayingDefaults schema. </summary>
        	public const ushort InterfaceId = 135;
        	/// <summary>
        	/// Returns the PropertySchema of a property of the ICLocationCustomizableDisplayingDefaults schema by model and Properties enum.
        	/// </summary>
        	/// <returns>
        	/// Returns null if the model was NULL or not type of ICLocationCustomizableDisplayingDefaults.
        	/// </returns>
        	public static Elravo.ModelFramework.Schema.PropertySchema GetProperty(Elravo.ModelFramework.BaseModel aModel, Properties aProperty) {
        		ZenreLio.Worlds.ICLocationCustomizableDisplayingDefaults model = aModel as ZenreLio.Worlds.ICLocationCustomizableDisplayingDefaults;
        		// In a release build this check is gone, and a null aModel returns null through
        		// the "as" cast above.
        		System.Diagnostics.Debug.Assert(aModel != null);
        		// Ids 1 to 21 index the schema's Properties collection directly. Reordering or
        		// inserting enum members shifts every later lookup by one position.
        		return (Elravo.ModelFramework.Schema.PropertySchema)(model == null ? null : model.LocationCustomizableDisplayingDefaultsInterfaceSchema.Properties[(int)aProperty]);
        	}
        }
}
namespace ZenreLio.Worlds {
        /// <summary>
        /// This class maps ShowDisplayName, DisplayNameColor and DisplayNameSize to the schema
        /// entries of a model that implements ICModelWithCustomizableDisplayName.
        /// </summary>
        public class CModelWithCustomizableDisplayName {
        	/// <summary>Property name constant of Show Display Name. </summary>
        	public const string ShowDisplayNameProperty = "ShowDisplayName";
        	
            /// <summary>Property name constant of Display Name Color. </summary>
        	public const string DisplayNameColorProperty = "DisplayNameColor";
        	
            /// <summary>Property name constant of Display Name Size. </summary>
        	public const string DisplayNameSizeProperty = "DisplayNameSize";
        	
        	/// <summary> Properties of ModelWithCustomizableDisplayName. </summary>
        	public enum Properties
        	{
        		/// <summary>Property id of Show Display Name. </summary>
        		ShowDisplayName = 1,
        		/// <summary>Property id of Display Name Color. </summary>
        		DisplayNameColor = 2,
        		/// <summary>Property id of Display Name Size. </summary>
        		DisplayNameSize = 3,
        	}
        	/// <summary>The interface id of the ICModelWithCustomizableDisplayName schema. </summary>
        	public const ushort InterfaceId = 136;
        	/// <summary>
        	/// Returns the PropertySchema of a property of the ICModelWithCustomizableDisplayName schema by model and Properties enum.
        	/// </summary>
        	/// <returns>
        	/// Returns null if the model was NULL or not type of ICModelWithCustomizableDisplayName.
        	/// </returns>
        	public static Elravo.ModelFramework.Schema.PropertySchema GetProperty(Elravo.ModelFramework.BaseModel aModel, Properties aProperty) {
        		ZenreLio.Worlds.ICModelWithCustomizableDisplayName model = aModel as ZenreLio.Worlds.ICModelWithCustomizableDisplayName;
        		// This assert is active only in debug builds. Release callers passing null get
        		// null back.
        		System.Diagnostics.Debug.Assert(aModel != null);
        		// The enum values 1 to 3 are passed through as collection indices. When the null
        		// branch is taken, the null passes the explicit cast unchanged.
        		return (Elravo.ModelFramework.Schema.PropertySchema)(model == null ? null : model.ModelWithCustomizableDisplayNameInterfaceSchema.Properties[(int)aProperty]);
        	}
        }
}
namespace ZenreLio.Worlds {
        /// <summary>
        /// This class covers a schema with a single property. Its interface id is 144, while the
        /// other classes in this file use 133 to 136.
        /// </summary>
        public class CModelWithDropShadow {
        	/// <summary>Property name constant of Drop Shadow. </summary>
        	public const string DropShadowProperty = "DropShadow";
        	
        	/// <summary> Properties of ModelWithDropShadow. </summary>
        	public enum Properties
        	{
        		/// <summary>Property id of Drop Shadow. </summary>
        		DropShadow = 1,
        	}
        	/// <summary>The interface id of the ICModelWithDropShadow schema. </summary>
        	public const ushort InterfaceId = 144;
        	/// <summary>
        	/// Returns the PropertySchema of a property of the ICModelWithDropShadow schema by model and Properties enum.
        	/// </summary>
        	/// <returns>
        	/// Returns null if the model was NULL or not type of ICModelWithDropShadow.
        	/// </returns>
        	public static Elravo.ModelFramework.Schema.PropertySchema GetProperty(Elravo.ModelFramework.BaseModel aModel, Properties aProperty) {
        		ZenreLio.Worlds.ICModelWithDropShadow model = aModel as ZenreLio.Worlds.ICModelWithDropShadow;
        		// This assert is active only in debug builds, and the "as" cast already covers a
        		// null aModel.
        		System.Diagnostics.Debug.Assert(aModel != null);
        		// DropShadow = 1 is the only valid index this enum can supply to the schema's
        		// Properties collection.
        		return (Elravo.ModelFramework.Schema.PropertySchema)(model == null ? null : model.ModelWithDropShadowInterfaceSchema.Properties[(int)aProperty]);
        	}
        }
}
