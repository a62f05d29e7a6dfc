/*
 * CNamespaceModel names the Text property both as an enum value and as a string constant.
 * Namespace is a model that owns a list of Variable models and stores a Text and a ScriptingName,
 * each written through Custodians.Instance.SettingValue with the old value, the new value and a
 * delegate that sets the backing field. DisplayName has no field of its own and reads and writes
 * ScriptingName. The constructor creates the variables list bound to this owner, and Dispose
 * empties it via ClearAndDispose before the base disposes.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Scripting
{
	/// <summary>
	/// This defines all properties (which are accessible via their property descriptors) for NamespaceModel.
	/// </summary>
	public class CNamespaceModel
	{
		/// <summary>
		/// Only Text is numbered here; Variables and ScriptingName have no entry.
		/// </summary>
		public enum Properties
		{
			Text = 1
		}

		/// <summary>
		/// Matches the name string passed to SettingValue in the Text setter, so the two must
		/// change together.
		/// </summary>
		public const string TextProperty = "Text";
	}

	#region NamespaceModel

	/// <summary>
	/// A namespace of global variables; lives in the GlobalVariablesFolder (snapshots of it in a journey).
	/// </summary>
	[ClassId(152)]
	[Version(2)]
	public class Namespace : BusinessModel, INamespace, IModelWithVariables, IModelWithDisplayName, Elravo.ModelFramework.Scripting.IModelWithScriptingName
	{
		#region C-NET-M members

		private CustodianObservableModelList<Variable> mVariables;
		private string mText;
		private string mScriptingName;

		#endregion

		#region C-M members

		/// <summary>The variables of the namespace.</summary>
		[ApiExposedProperty( ReadOnly = true )]
		public CustodianObservableModelList<Variable> Variables {
			get { return mVariables; }
			set {
				Custodians.Instance.SettingValue( this, "Variables", mVariables, value, delegate(CustodianObservableModelList<Variable> aVal) {
					mVariables = aVal;
				}, default( CustodianPropertyFlag ) );
			}
		}

		/// <summary>The description text of the namespace.</summary>
		[ApiExposedProperty]
		public string Text {
			get { return mText; }
			set {
				Custodians.Instance.SettingValue( this, "Text", mText, value, delegate(string aVal) {
					mText = aVal;
				}, default( CustodianPropertyFlag ) );
			}
		}

		/// <summary>The scripting name custodian property.</summary>
		[ApiExposedProperty]
		public string ScriptingName {
			get { return mScriptingName; }
			set {
				// The old value is read through the ScriptingName getter, which returns
				// mScriptingName, so it equals passing the field.
				Custodians.Instance.SettingValue( this, "ScriptingName", ScriptingName, value, delegate(string aVal) {
					mScriptingName = aVal;
				}, default( CustodianPropertyFlag ) );
			}
		}

		/// <summary>The displayname of the object</summary>
		[ApiExposedProperty( ReadOnly = true )]
		public override string DisplayName {
			// Setting DisplayName is a custodian change of ScriptingName; e.g. DisplayName =
			// "Inventory" leaves both properties returning "Inventory".
			get { return ScriptingName; }
			set { ScriptingName = value; }
		}

		#endregion

		#region C-NET-M construtor

		public Namespace()
		{
			// Created here so a new namespace never has a null Variables list; the setter can
			// replace it later.
			mVariables = new CustodianObservableModelList<Variable>( this, "Variables" );
		}

		#endregion

		#region Dispose

		public override void Dispose()
		{
			// The variables are disposed first, then the base class.
			mVariables.ClearAndDispose();
			base.Dispose();
		}

		#endregion

		#region INamespace Members

		/// <summary>
		/// Resolved once for this type; NamespaceSnapshot declares its own, so a snapshot reports
		/// its own TypeInfo.
		/// </summary>
		private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo( typeof( Namespace ) );
		[TransientModelProperty]
		public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo {
			get { return sTypeInfo; }
		}
		[TransientModelProperty]
		public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo {
			get { return sTypeInfo; }
		}

		private static IInterfaceSchema sNamespaceModelInterfaceSchema = null;
		[TransientModelProperty]
		public IInterfaceSchema NamespaceModelInterfaceSchema {
			get { return sNamespaceModelInterfaceSchema; }
		}

		private static IInterfaceSchema sVariablesInterfaceSchema = null;
		[TransientModelProperty]
		public IInterfaceSchema VariablesInterfaceSchema {
			get { return sVariablesInterfaceSchema; }
		}

		private static IClassSchema sClassSchema = null;
		[TransientModelProperty]
		public override IClassSchema ClassSchema {
			get { return sClassSchema; }
		}

		#endregion
	}

	#endregion
}
