/*
 * Defines the shared abstract base for trait templates and a helper that looks up its schema
 * properties by enum. TraitTemplate's constructor gives each instance a hash-derived short id and
 * creates the children-info and localized-string dictionaries it owns. It then assigns the
 * template trait layer. Most setters give the custodian the property name, the old value, the new
 * value and a write-back lambda, so the backing field changes through that lambda. DisplayName and
 * Text keep their values in the localization helper instead of a field. Dispose clears and
 * disposes the localized strings before the base class runs, and schema objects and type info are
 * static, shared by all instances of a class.
 */
using System.Linq;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Attributes;
using Color = Elravo.ModelFramework.Types.Color;

namespace ZenreLio.General.ModelCustomization
{
	/// <summary>
	/// Handily provide compile time check-able names to access individual fields.
	/// </summary>
	public class CTraitTemplate
	{
		/// <summary>
		/// All property names declared in the ModelSchema.
		/// </summary>
		public enum Properties
		{
			/// <summary>
			/// GetProperty uses these numeric values directly as indexes into the schema's property
			/// list, so renumbering a member changes which schema entry it returns.
			/// </summary>
			TechnicalNameEx = 1,
			ChildrenInfos = 2
		};

		/// <summary>
		/// Property Name for each declared property.
		/// </summary>
		public const string TechnicalNameExProperty = "TechnicalNameEx";
		/// <summary>
		/// The string matches the name the ChildrenInfos setter passes to the custodian and the
		/// name the constructor gives the dictionary.
		/// </summary>
		public const string ChildrenInfosProperty = "ChildrenInfos";
		
		/// <summary>
		/// Gets the respective property from the provided model.
		/// </summary>
		/// <param name="aModel">Model to get the property from.</param>
		/// <param name="aProperty">The wanted property.</param>
		/// <returns>The property-schema of the property, or null if it could not be found for this model.</returns>
		public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
		{
			// The as-cast yields null for a null model or one that doesn't implement
			// ICTraitTemplate, and the method then returns null instead of throwing.
			ICTraitTemplate model = aModel as ICTraitTemplate;
			if(model == null) return null;
			// Casting the enum to int means TechnicalNameEx reads entry 1 and ChildrenInfos reads
			// entry 2 of the Properties list.
			return model.TraitTemplateInterfaceSchema.Properties[(int) aProperty];
		}
	}

	/// <summary>
	/// Abstract base from which the Boolean, Enum, Number, QueryReferenceStrip, Text, Reference and
	/// Script trait templates derive.
	/// </summary>
	[Elravo.ModelFramework.Schema.ClassIdAttribute( (ushort) 48)]
	[Elravo.ModelFramework.Attributes.ParentCollection( "Children" )]
	public abstract class TraitTemplate : ZenreLio.General.ModelCustomization.TraitOverride, ITraitTemplate, Elravo.ModelFramework.Localization.ICLocalizedStrings

	{
		#region Fields
		/// <summary>
		/// Set from GetGuidHash in the constructor, so a new template starts with a hash-derived id
		/// instead of zero.
		/// </summary>
		uint mShortId;
		/// <summary>
		/// Created in the constructor with this instance passed as its owner.
		/// </summary>
		Elravo.ModelFramework.CustodianObservableDictionary<Elravo.ModelFramework.ModelReference<Elravo.ModelFramework.BusinessModel>, Elravo.ModelFramework.ChildInfo> mChildrenInfos;
		Elravo.ModelFramework.CDiagramItem.DisplayNameEditStates mDisplayNameEditState;
		/// <summary>
		/// Owned by this instance: Dispose clears and disposes it.
		/// </summary>
		Elravo.ModelFramework.CustodianObservableModelDictionary<string, Elravo.ModelFramework.Localization.ElravoMultiLanguageText> mLocalizedStrings;
		Elravo.ModelFramework.Types.Color mBackgroundColor = new Elravo.ModelFramework.Types.Color();
		/// <summary>
		/// Backs both TechnicalName and TechnicalNameEx; it starts as an empty string, not null,
		/// and so does mExternalId.
		/// </summary>
		string mTechnicalName = string.Empty;
		string mExternalId = string.Empty;
		System.Windows.Point mPosition = new System.Windows.Point();
		/// <summary>
		/// Default stacking value is 1, while position and size start at zero.
		/// </summary>
		double mZIndex = 1;
		System.Windows.Size mSize = new System.Windows.Size(0, 0);
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Protected, so only subclasses create templates; every derived constructor here chains to
		/// this body through base().
		/// </summary>
		protected TraitTemplate() : base() 
		{
			// Init start states
			mShortId = ZalreZo.StaticUtils.HashUtils.GetGuidHash();

			// The name given to each dictionary is the same string its property setter passes to
			// the custodian.
			mChildrenInfos = new CustodianObservableDictionary<Elravo.ModelFramework.ModelReference<Elravo.ModelFramework.BusinessModel>, Elravo.ModelFramework.ChildInfo>(this, "ChildrenInfos");
			mLocalizedStrings = new CustodianObservableModelDictionary<string, Elravo.ModelFramework.Localization.ElravoMultiLanguageText>(this, "LocalizedStrings");
			#region Custom ctor
			// Runs after both dictionaries exist, and assigns TraitLayer inside DoInCustodianMode
			// instead of setting it directly.
			Elravo.ModelFramework.Utils.ExtensionMethods.DoInCustodianMode<TraitTemplate>(this, m => m.TraitLayer = TraitLayers.TraitTemplate);
			#endregion Custom ctor
		}
		#endregion Constructors

		#region Destructor
		/// <summary>
		/// Releases the localized-string dictionary first and only then lets the base class
		/// dispose.
		/// </summary>
		public override void Dispose()
		{
			#region Custom dtor
               #region Call child dispose
			// release references to children
			mLocalizedStrings.ClearAndDispose();
               #endregion Call child dispose
			#endregion Custom dtor

			base.Dispose();
		}
		#endregion Destructor

		#region Properties from BasicModel

		[Elravo.ModelFramework.Attributes.LocalizedStringModelProperty(  )]
		public override string DisplayName
		{
			get
			{
				#region GetDisplayName
				// There is no backing field: the value is read from the localization helper under
				// the key "DisplayName".
				return Elravo.ModelFramework.Utils.LocalizationHelper.Instance.GetText( this, "DisplayName" );
				#endregion GetDisplayName
			}
			set
			{
				#region SetDisplayName
				// The old value is read through the getter and the lambda writes through SetText,
				// so the custodian sees the localized text as the previous value.
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayName", DisplayName, value,
																				 (aVal) => Elravo.ModelFramework.Utils.LocalizationHelper.Instance.SetText(this, "DisplayName", aVal)
															   );
				#endregion SetDisplayName
			}
		}

		/// <summary>
		/// Marked transient; it reads and writes the same field as TechnicalNameEx.
		/// </summary>
		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public override string TechnicalName
		{
			get
			{
				#region GetTechnicalName
				return mTechnicalName;
				#endregion GetTechnicalName
			}
			set
			{
				#region SetTechnicalName
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "TechnicalName", mTechnicalName, value,
																				 (aVal) => mTechnicalName = aVal
															   );
				#endregion SetTechnicalName
			}
		}

		#endregion Properties from BasicModel

		#region Properties from TraitTemplate

		/// <summary>
		/// Has no transient attribute and is the name listed in CTraitTemplate.Properties. Its
		/// setter writes mTechnicalName directly, without SettingValue, so setting it to "a" makes
		/// TechnicalName return "a" with no custodian call.
		/// </summary>
		public string TechnicalNameEx
		{
			get
			{
				#region GetTechnicalNameEx
				return mTechnicalName;
				#endregion GetTechnicalNameEx
			}
			set
			{
				#region SetTechnicalNameEx
				mTechnicalName = value;
				#endregion SetTechnicalNameEx
			}
		}

		public Elravo.ModelFramework.Types.Color BackgroundColor
		{
			get
			{
				#region GetBackgroundColor
				return mBackgroundColor;
				#endregion GetBackgroundColor
			}
			set
			{
				#region SetBackgroundColor
				// Uses the shared BackgroundColorProperty constant as the property name instead of
				// a literal string.
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, Elravo.ModelFramework.CBackgroundColor.BackgroundColorProperty, mBackgroundColor, value,
																				 (aVal) => mBackgroundColor = aVal
															   );
				#endregion SetBackgroundColor
			}
		}

		/// <summary>
		/// Stored the same way as DisplayName, in the localization helper under the key "Text",
		/// with the getter supplying the old value to the custodian.
		/// </summary>
		[Elravo.ModelFramework.Attributes.LocalizedStringModelProperty(  )]
		public string Text
		{
			get
			{
				#region GetText
				return Elravo.ModelFramework.Utils.LocalizationHelper.Instance.GetText( this, "Text" );
				#endregion GetText
			}
			set
			{
				#region SetText
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "Text", Text, value,
																				 (aVal) => Elravo.ModelFramework.Utils.LocalizationHelper.Instance.SetText(this, "Text", aVal)
															   );
				#endregion SetText
			}
		}


		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public override Elravo.Localization.IMultiLanguageText DisplayNameMultiLanguageText
		{
			get
			{
				// Unlike the DisplayName getter, this checks for a missing helper instance and
				// returns null instead of calling through it.
				if (Elravo.ModelFramework.Utils.LocalizationHelper.Instance == null)
				{
					return null;
				}
				return Elravo.ModelFramework.Utils.LocalizationHelper.Instance.GetMultiLanguageText(this, "DisplayName");
			}
		}
		[Elravo.ModelFramework.Attributes.ApiExposedProperty(  )]
		public string ExternalId
		{
			get
			{
				#region GetExternalId
				return mExternalId;
				#endregion GetExternalId
			}
			set
			{
				#region SetExternalId
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ExternalId", mExternalId, value,
																				 (aVal) => mExternalId = aVal
															   );
				#endregion SetExternalId
			}
		}

		/// <summary>
		/// Starts as the constructor's hash value; the setter passes SetterOnlyOnDirect, a flag no
		/// other setter in this class uses.
		/// </summary>
		[Elravo.ModelFramework.Attributes.ApiExposedProperty(  )]
		public uint ShortId
		{
			get
			{
				#region GetShortId
				return mShortId;
				#endregion GetShortId
			}
			set
			{
				#region SetShortId
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ShortId", mShortId, value,
																				 (aVal) => mShortId = aVal,
																				 Elravo.ModelFramework.Custodian.CustodianPropertyFlag.SetterOnlyOnDirect
															   );
				#endregion SetShortId
			}
		}

		/// <summary>
		/// The setter replaces the whole dictionary through the custodian, passing the current
		/// dictionary as the old value.
		/// </summary>
		[DictCustodianFlags( Elravo.ModelFramework.Custodian.CustodianDictionaryFlag.AllowDuplicatesInUnsorted )]
		public Elravo.ModelFramework.CustodianObservableDictionary<Elravo.ModelFramework.ModelReference<Elravo.ModelFramework.BusinessModel>, Elravo.ModelFramework.ChildInfo> ChildrenInfos
		{
			get
			{
				#region GetChildrenInfos
				return mChildrenInfos;
				#endregion GetChildrenInfos
			}
			set
			{
				#region SetChildrenInfos
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ChildrenInfos", mChildrenInfos, value,
																				 (aVal) => mChildrenInfos = aVal
															   );
				#endregion SetChildrenInfos
			}
		}
		[Elravo.ModelFramework.Attributes.MutableModelProperty(  )]
		public System.Windows.Point Position
		{
			get
			{
				#region GetPosition
				return mPosition;
				#endregion GetPosition
			}
			set
			{
				#region SetPosition
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "Position", mPosition, value,
																				 (aVal) => mPosition = aVal
															   );
				#endregion SetPosition
			}
		}

		[Elravo.ModelFramework.Attributes.MutableModelProperty(  )]
		public double ZIndex
		{
			get
			{
				#region GetZIndex
				return mZIndex;
				#endregion GetZIndex
			}
			set
			{
				#region SetZIndex
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ZIndex", mZIndex, value,
																				 (aVal) => mZIndex = aVal
															   );
				#endregion SetZIndex
			}
		}

		/// <summary>
		/// Uses the same custodian setter pattern as Position and ZIndex but, unlike them, carries
		/// no MutableModelProperty attribute.
		/// </summary>
		public System.Windows.Size Size
		{
			get
			{
				#region GetSize
				return mSize;
				#endregion GetSize
			}
			set
			{
				#region SetSize
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "Size", mSize, value,
																				 (aVal) => mSize = aVal
															   );
				#endregion SetSize
			}
		}

		/// <summary>
		/// Replacing the dictionary goes through the custodian; Dispose acts on whichever
		/// dictionary is stored when it runs.
		/// </summary>
		public Elravo.ModelFramework.CustodianObservableModelDictionary<string, Elravo.ModelFramework.Localization.ElravoMultiLanguageText> LocalizedStrings
		{
			get
			{
				#region GetLocalizedStrings
				return mLocalizedStrings;
				#endregion GetLocalizedStrings
			}
			set
			{
				#region SetLocalizedStrings
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "LocalizedStrings", mLocalizedStrings, value,
																				 (aVal) => mLocalizedStrings = aVal
															   );
				#endregion SetLocalizedStrings
			}
		}

		/// <summary>
		/// Both mutable and transient; its setter is the only one here that passes
		/// NeedsRealConnection.
		/// </summary>
		[Elravo.ModelFramework.Attributes.MutableModelProperty(  )]
		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public Elravo.ModelFramework.CDiagramItem.DisplayNameEditStates DisplayNameEditState
		{
			get
			{
				#region GetDisplayNameEditState
				return mDisplayNameEditState;
				#endregion GetDisplayNameEditState
			}
			set
			{
				#region SetDisplayNameEditState
				Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameEditState", mDisplayNameEditState, value,
																				 (aVal) => mDisplayNameEditState = aVal,
																				 Elravo.ModelFramework.Custodian.CustodianPropertyFlag.NeedsRealConnection
															   );
				#region SetDisplayNameEditStateHook
				// Tests the stored field after SettingValue, not the incoming value, so the hook
				// reacts to the state actually held; setting Live when the field already holds
				// Live also clears UiCreationInfo.
				if (mDisplayNameEditState == Elravo.ModelFramework.CDiagramItem.DisplayNameEditStates.Live)
				{
					UiCreationInfo = null;
				}
				#endregion SetDisplayNameEditStateHook
				#endregion SetDisplayNameEditState
			}
		}

		/// <summary>
		/// A plain auto-property with no custodian call; within this class the Live hook in
		/// DisplayNameEditState resets it to null.
		/// </summary>
		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		[Elravo.ModelFramework.Attributes.MutableModelProperty(  )]
		public Elravo.ModelFramework.DiagramItemUiCreationInfo UiCreationInfo
		{ get; set; }
		#endregion Properties from TraitTemplate

		#region SubclassHooks
		#endregion SubclassHooks

		#region static ModelSchema
		/// <summary>
		/// The interface schema slots are declared only in TraitTemplate, so every subclass
		/// instance returns these same objects. Each subclass declares its own sClassSchema.
		/// </summary>
		private static IClassSchema sClassSchema = null;
		private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
		private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
		private static IInterfaceSchema sShortIdInterfaceSchema = null;
		private static IInterfaceSchema sUniqueTechnicalNameInterfaceSchema = null;
		private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
		private static IInterfaceSchema sTraitTemplateInterfaceSchema = null;
		/// <summary>
		/// Computed once, at type initialization, for TraitTemplate itself.
		/// </summary>
		private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(TraitTemplate));
		#endregion static ModelSchema

		#region Public ModelSchema members

		/// <summary>
		/// Every subclass here overrides it again to return its own field, so an instance reports
		/// the schema of its most-derived class.
		/// </summary>
		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema
		{
			get
			{
				return sClassSchema;
			}
		}

		/// <summary>
		/// This property and UniqueTechnicalNameInterfaceSchema override base members; the other
		/// interface-schema properties are new in this class.
		/// </summary>
		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public override Elravo.ModelFramework.Schema.IInterfaceSchema DisplayNameInterfaceSchema
		{
			get
			{
				return sDisplayNameInterfaceSchema;
			}
		}

		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public Elravo.ModelFramework.Schema.IInterfaceSchema BackgroundColorInterfaceSchema
		{
			get
			{
				return sBackgroundColorInterfaceSchema;
			}
		}

		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public Elravo.ModelFramework.Schema.IInterfaceSchema ShortIdInterfaceSchema
		{
			get
			{
				return sShortIdInterfaceSchema;
			}
		}

		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public override Elravo.ModelFramework.Schema.IInterfaceSchema UniqueTechnicalNameInterfaceSchema
		{
			get
			{
				return sUniqueTechnicalNameInterfaceSchema;
			}
		}

		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public Elravo.ModelFramework.Schema.IInterfaceSchema DiagramItemInterfaceSchema
		{
			get
			{
				return sDiagramItemInterfaceSchema;
			}
		}

		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public Elravo.ModelFramework.Schema.IInterfaceSchema TraitTemplateInterfaceSchema
		{
			get
			{
				return sTraitTemplateInterfaceSchema;
			}
		}

		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		/// <summary>
		/// Static members can't be overridden, so this always describes TraitTemplate; subclasses
		/// declare their own StaticTypeInfo, and the class named at the call site decides which one
		/// is read.
		/// </summary>
		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		#endregion Public ModelSchema members


		#region private ModelSchema members
		/// <summary>
		/// Sits in the private region but is exposed through a public property, like the other
		/// schemas.
		/// </summary>
		private static IInterfaceSchema sLocalizedStringsInterfaceSchema = null;

		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public Elravo.ModelFramework.Schema.IInterfaceSchema LocalizedStringsInterfaceSchema
		{
			get
			{
				return sLocalizedStringsInterfaceSchema;
			}
		}
		#endregion private ModelSchema members

	}
}
