/*
 * Defines the Variable business model and schema-lookup helpers for it and its snapshot model.
 * Each Variable setter passes the old and new value plus a store delegate to
 * Custodians.Instance.SettingValue, so registered custodians, such as the scripting-name checks,
 * can inspect or reject a change. DisplayName reads and writes ScriptingName, and Description goes
 * through LocalizationHelper instead of a field. Type and schema information lives in static
 * fields shared by all Variable instances.
 */
using System.ComponentModel;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Exceptions;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Filter;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Scripting;
using Elravo.ModelFramework.Events;

using Elravo.ModelFramework.ComputedObservableCollections;


using Elravo.Tools.StaticUtils;

namespace ZenreLio.Scripting
{
	/// <summary>
	/// This defines all properties (which are accessible via their property descriptors) for VariableModel.
	/// </summary>
	public class CVariableModel
	{
		/// <summary>
		/// Values start at 1 and are used directly as indexes into the interface schema's
		/// Properties, so each number must match its property's position there, e.g. DataType reads
		/// Properties[2].
		/// </summary>
		public enum Properties
		{
			Description = 1,
			DataType = 2,
			DefaultValue = 3
		}

		public const string DescriptionProperty = "Description";
		public const string DataTypeProperty = "DataType";
		public const string DefaultValueProperty = "DefaultValue";

		/// <summary>
		/// Returns null when the model does not implement ICVariableModel.
		/// </summary>
		public static Elravo.ModelFramework.Schema.PropertySchema GetProperty( Elravo.ModelFramework.BaseModel aModel, Properties aProperty ) 
		{
			ICVariableModel lTyped = aModel as ICVariableModel;
			return ((Elravo.ModelFramework.Schema.PropertySchema)( (lTyped == null)?null: lTyped.VariableModelInterfaceSchema.Properties[(int) aProperty]));
		}
	}

	#region VariableModel

	/// <summary>
	/// VariableModel
	/// </summary>
	[ClassId(154)]
	[ParentCollection("Variables")]
	public class Variable : BusinessModel, IVariableModel, IModelWithDisplayName, Elravo.ModelFramework.Localization.IModelWithLocalizedStrings, Elravo.ModelFramework.Scripting.IModelWithScriptingName
	{
		#region C-NET-M members
		#region C-NET-M localizedstrings

		private CustodianObservableModelDictionary<string, ElravoMultiLanguageText> mLocalizedStrings;

		#endregion
		#region C-NET-M datatype

		private VariableType mDataType;

		#endregion
		#region C-NET-M defaultvalue

		private object mDefaultValue;

		#endregion
		#region C-NET-M scriptingname

		private string mScriptingName;

		#endregion

		#endregion

		#region C-M members
		#region C-M localizedstrings

		/// <summary>The Localized Strings custodian property.</summary>
		public CustodianObservableModelDictionary<string, ElravoMultiLanguageText> LocalizedStrings {
			get { return mLocalizedStrings; }
			set {
				// The store delegate is the only place mLocalizedStrings is reassigned after
				// construction; the custodian call decides whether it runs.
				Custodians.Instance.SettingValue( this, "LocalizedStrings", mLocalizedStrings, value, delegate(CustodianObservableModelDictionary<string, ElravoMultiLanguageText> aVal) {
					mLocalizedStrings = aVal;
				}, default( CustodianPropertyFlag ) );
			}
		}

		#endregion
		#region C-M displayname

		/// <summary>The displayname of the object</summary>
		[ApiExposedProperty( ReadOnly = true )]
		public override string DisplayName {
			// Aliases ScriptingName, so setting DisplayName runs the same custodian checks as a
			// rename, including uniqueness among the parent's Variables.
			get { return ScriptingName; }
			set { ScriptingName = value; }
		}

		#endregion
		#region C-M datatype

		[ApiExposedProperty( ReadOnly = true )]
		public VariableType DataType {
			get { return mDataType; }
			set {
				Custodians.Instance.SettingValue( this, "DataType", mDataType, value, delegate(VariableType aVal) {
					mDataType = aVal;
				}, default( CustodianPropertyFlag ) );
			}
		}

		#endregion
		#region C-M defaultvalue

		public object DefaultValue {
			get { return mDefaultValue; }
			set {
				Custodians.Instance.SettingValue( this, "DefaultValue", mDefaultValue, value, delegate(object aVal) {
					mDefaultValue = aVal;
				}, default( CustodianPropertyFlag ) );
			}
		}

		#endregion
		#region C-M scriptingname

		/// <summary>The scripting name custodian property.</summary>
		[ApiExposedProperty]
		public string ScriptingName {
			get { return mScriptingName; }
			set {
				// Passes the current ScriptingName as the old value; custodians may throw here
				// when the new name is invalid or already used by a sibling variable.
				Custodians.Instance.SettingValue( this, "ScriptingName", ScriptingName, value, delegate(string aVal) {
					mScriptingName = aVal;
				}, default( CustodianPropertyFlag ) );
			}
		}

		#endregion

		#endregion

		#region Description

		/// <summary>
		/// The description of the variable.
		/// </summary>
		[ApiExposedProperty]
		[LocalizedStringModelProperty]
		public string Description {
			// Reads the text from LocalizationHelper under the key "Description"; the setter
			// passes the current text as the old value and stores through SetText.
			get { return LocalizationHelper.Instance.GetText( this, "Description" ); }
			set {
				Custodians.Instance.SettingValue( this, "Description", Description, value, (aVal) => LocalizationHelper.Instance.SetText( this, "Description", aVal ), default( CustodianPropertyFlag ) );
			}
		}

		#endregion

		#region C-NET-M construtor

		/// <summary>
		/// Constructor
		/// </summary>
		public Variable()
		{
			#region C-NET-M localizedstrings

			// Bound to this model under the name "LocalizedStrings"; Dispose and the getter use it
			// without a null check, so it must exist from construction on.
			mLocalizedStrings = new Elravo.ModelFramework.CustodianObservableModelDictionary<string, Elravo.ModelFramework.Localization.ElravoMultiLanguageText>( this, "LocalizedStrings" );

			#endregion
		}

		#endregion
		#region Dispose

		/// <summary>
		/// Clears and disposes the localized strings before the base dispose runs.
		/// </summary>
		public override void Dispose()
		{
			mLocalizedStrings.ClearAndDispose();
			base.Dispose();
		}

		#endregion

		#region IVariableModel Members

		/// <summary>
		/// Resolved once when the type is initialized and returned by both TypeInfo and
		/// StaticTypeInfo.
		/// </summary>
		private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo( typeof( Variable ) );
		[TransientModelProperty]
		public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo {
			get { return sTypeInfo; }
		}
		[TransientModelProperty]
		public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo {
			get { return sTypeInfo; }
		}

		/// <summary>
		/// These schema fields start null and are static, so every instance reports the same schema
		/// object.
		/// </summary>
		private static IInterfaceSchema sVariableModelInterfaceSchema = null;
		[TransientModelProperty]
		public IInterfaceSchema VariableModelInterfaceSchema {
			get { return sVariableModelInterfaceSchema; }
		}

		private static IInterfaceSchema sLocalizedStringsInterfaceSchema = null;
		[TransientModelProperty]
		public IInterfaceSchema LocalizedStringsInterfaceSchema {
			get { return sLocalizedStringsInterfaceSchema; }
		}

		private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
		[TransientModelProperty]
		public IInterfaceSchema DisplayNameInterfaceSchema {
			get { return sDisplayNameInterfaceSchema; }
		}

		/// <summary>The scripting name schema.</summary>
		private static IInterfaceSchema sScriptingNameInterfaceSchema = null;
		[TransientModelProperty]
		public IInterfaceSchema ScriptingNameInterfaceSchema {
			get { return sScriptingNameInterfaceSchema; }
		}

		private static IClassSchema sClassSchema = null;
		[TransientModelProperty]
		public override IClassSchema ClassSchema {
			get { return sClassSchema; }
		}

		#endregion

	}

	#endregion

	#region VariableSnapshotModel

	#region C-M/C-NET-M VariableSnapshotModel-pre

	/// <summary>
	/// This defines all properties (which are accessible via their property descriptors) for VariableSnapshotModel.
	/// </summary>
	public class CVariableSnapshotModel
	{
		/// <summary>
		/// ReferenceId = 1 indexes Properties[1] of the snapshot interface schema, the same scheme
		/// as CVariableModel.
		/// </summary>
		public enum Properties
		{
			ReferenceId = 1
		}

		public const string ReferenceIdProperty = "ReferenceId";

		/// <summary>
		/// Returns null for models that do not implement ICVariableSnapshotModel.
		/// </summary>
		public static Elravo.ModelFramework.Schema.PropertySchema GetProperty( Elravo.ModelFramework.BaseModel aModel, Properties aProperty ) 
		{
			ICVariableSnapshotModel lTyped = aModel as ICVariableSnapshotModel;
			return ((Elravo.ModelFramework.Schema.PropertySchema)( (lTyped == null)?null: lTyped.VariableSnapshotModelInterfaceSchema.Properties[(int) aProperty]));
		}
	}


	#endregion

	#endregion
}
