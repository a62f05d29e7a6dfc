/*
 * Defines the trait-templates typed folder: a helper class holding the property name and index
 * used for schema lookup, a system folder with an observable list of trait types plus fixed ids
 * and system names for its number, boolean, text, enum, reference and script sub-folders, and a
 * user-folder variant. The system folder's TraitTypes list and its setter both use the TraitTypes
 * constant as the property name, so changes made through the list and through the setter are
 * reported under one name.
 */
using ZenreLio.General;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;
using ZenreLio.General.ModelCustomization.Tools;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using ZalreZo.Data;

namespace ZenreLio.General.ModelCustomization
{
	public class CTraitTemplatesTypedFolder
	{
		#region Constants

		/// <summary>
		/// TraitTypes property.
		/// </summary>
		public const string TraitTypesProperty = "TraitTypes";
		#endregion Constants
		#region Properties

		/// <summary>
		/// GetProperty casts these values to int and uses them as indexes into the interface
		/// schema's Properties, so TraitTypes = 1 reads entry 1.
		/// </summary>
		public enum Properties
		{
			TraitTypes = 1,
		}

		#endregion Properties
		#region Functions

		#region GetProperty(1)

		/// <summary>
		/// Gets the property schema for the given property.
		/// </summary>
		/// <param name="aModel">The model.</param>
		/// <param name="aProperty">The property.</param>
		/// <returns>The property schema.</returns>
		public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
		{
			// The as cast turns null or a model that does not implement
			// ICTraitTemplatesTypedFolder into null, and the method then returns null instead of
			// throwing; otherwise Properties.TraitTypes reads Properties[1].
			var lModel = aModel as ICTraitTemplatesTypedFolder;
			return lModel != null ? lModel.TraitTemplatesTypedFolderInterfaceSchema.Properties[(int)aProperty] : null;
		}
		#endregion GetProperty(1)

		#endregion Functions
	}

	[ClassId(56)]
	[ApiExposedProperty("TypedPropertyTemplates", true)]
	public sealed class TraitTemplatesTypedFolder : SystemFolder, ITraitTemplatesTypedFolderEx
	{
		#region fields
		/// <summary>
		/// Each folder kind has an id built from a constant GUID, paired with a system name; the
		/// six id and name pairs below follow the same pattern for number, boolean, text, enum,
		/// reference and script traits.
		/// </summary>
		public static readonly ulong sIdNumberTraits = InstanceIdManager.CreateFixedId(
			new System.Guid("{09E68570-E157-4EBE-85D3-7ACB29A00EE2}"));
		public static readonly string TraitTemplatesTypedFolderNumberTraitsSystemName = "ELRAVO_traitTemplatesTypedFolderNumberTraits";

		public static readonly ulong sIdBooleanTraits = InstanceIdManager.CreateFixedId(
			new System.Guid("{D033F9A3-2E46-4EA6-B102-2DCEEC24AAEB}"));
		public static readonly string TraitTemplatesTypedFolderBooleanTraitsSystemName = "ELRAVO_traitTemplatesTypedFolderBooleanTraits";

		public static readonly ulong sIdTextTraits = InstanceIdManager.CreateFixedId(
			new System.Guid("{501D0F67-073F-4F58-BBBB-5A036D649D73}"));
		public static readonly string TraitTemplatesTypedFolderTextTraitsSystemName = "ELRAVO_traitTemplatesTypedFolderTextTraits";


		public static readonly ulong sIdEnumTraits = InstanceIdManager.CreateFixedId(
			new System.Guid("{A1BD481B-C6AE-454B-95A7-E19BD0CACB48}"));
		public static readonly string TraitTemplatesTypedFolderEnumTraitsSystemName = "ELRAVO_traitTemplatesTypedFolderEnumTraits";

		public static readonly ulong sIdReferenceTraits = InstanceIdManager.CreateFixedId(
			new System.Guid("{DCD70A36-FEFD-4681-9B55-E0E11003864D}"));
		public static readonly string TraitTemplatesTypedFolderReferenceTraitsSystemName = "ELRAVO_traitTemplatesTypedFolderReferenceTraits";

		public static readonly ulong sIdScriptTraits = InstanceIdManager.CreateFixedId(
			new System.Guid("{B8E67086-9957-41E1-968F-20B60EA26298}"));
		public static readonly string TraitTemplatesTypedFolderScriptTraitsSystemName = "ELRAVO_traitTemplatesTypedFolderScriptTraits";

		/// <summary>
		/// Created in the constructor with this folder as owner; the TraitTypes setter can replace
		/// it through the custodian.
		/// </summary>
		private CustodianObservableList<TypeInfo> mTraitTypes;
		#endregion
		#region construction / destruction
		/// <summary>
		/// The list is created here, so TraitTypes is not null on a freshly constructed folder
		/// unless the setter later assigns null.
		/// </summary>
		public TraitTemplatesTypedFolder() : base(0, string.Empty)
		{
			mTraitTypes = new CustodianObservableList<TypeInfo>(this,
				CTraitTemplatesTypedFolder.TraitTypesProperty);
		}
		#endregion
		#region properties
		/// <summary>
		/// Gets or sets TraitTypes.
		/// </summary>
		public CustodianObservableList<TypeInfo> TraitTypes
		{
			get
			{
				return mTraitTypes;
			}
			set
			{
				// The field is not assigned directly: the custodian receives the old list, the new
				// list and the lambda that stores the new one, so the assignment happens inside
				// SettingValue.
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this,
					CTraitTemplatesTypedFolder.TraitTypesProperty, mTraitTypes,
					value, a => mTraitTypes = a, Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Manual);
			}
		}

		[TransientModelProperty]
		public override IClassSchema ClassSchema
		{
			get
			{
				return sClassSchema;
			}
		}

		[TransientModelProperty]
		public IInterfaceSchema TraitTemplatesTypedFolderInterfaceSchema
		{
			get
			{
				return sTraitTemplatesTypedFolderInterfaceSchema;
			}
		}

		[TransientModelProperty]
		public override TypeInfo TypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		/// <summary>
		/// Returns the same TypeInfo as the instance property, so the type's metadata is available
		/// without an instance.
		/// </summary>
		[TransientModelProperty]
		public static TypeInfo StaticTypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}
		#endregion
		#region fields
		static IClassSchema sClassSchema = null;
		static IInterfaceSchema sTraitTemplatesTypedFolderInterfaceSchema = null;
		private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(TraitTemplatesTypedFolder));
		#endregion
	}

	/// <summary>
	/// User-folder counterpart: it implements ITraitTemplatesTypedFolder rather than the Ex
	/// interface and has no TraitTypes list, only its own schema and TypeInfo statics.
	/// </summary>
	[ClassId(59)]
	[HasOptTechnicalName("Ufo")]
	public sealed class TraitTemplatesTypedUserFolder : UserFolder, ITraitTemplatesTypedFolder
	{
		#region properties
		[TransientModelProperty]
		public override IClassSchema ClassSchema
		{
			get
			{
				return sClassSchema;
			}
		}

		[TransientModelProperty]
		public override TypeInfo TypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}
		[TransientModelProperty]
		public static TypeInfo StaticTypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}
		#endregion
		#region fields
		static IClassSchema sClassSchema = null;
		private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(TraitTemplatesTypedUserFolder));
		#endregion
	}
}
