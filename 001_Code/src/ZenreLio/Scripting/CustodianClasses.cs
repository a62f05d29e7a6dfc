/*
 * Two custodians that hook into property changes of scripting models. ScriptNameCustodian checks a
 * new ScriptingName in default mode: it must pass the scripting manager's validity check and be
 * unique, for a Namespace among all non-snapshot namespaces and for a Variable among its parent's
 * Variables, otherwise NameNotUniqueException is thrown. After a change it raises DisplayName and,
 * for namespaces, a compared-property notification. ScriptSupportSettingsCustodian tells the
 * scripting manager when BuiltInScriptSupport on the project settings takes a different value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Exceptions;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Multilinking;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.Scripting;
using Elravo.ModelFramework.ComputedObservableCollections;
using System.Linq.Expressions;

using System.ComponentModel;

 
using ZenreLio.Scripting;
using ZenreLio.Story;


namespace ZenreLio.Scripting {
	#region ScriptName

#region ScriptName-ICNET-1

	[Custodian( typeof( IModelWithScriptingName ) )]
	public class ScriptNameCustodian : NotifierCustodianBase<IModelWithScriptingName>, ICustodianSettingValue, ICustodianSetValue {

		/// <summary>
		/// Active in default and undo/redo modes and skipped in the initializing and deleting
		/// states.
		/// </summary>
		public ScriptNameCustodian() {
			WorkingModes = new List< CustodianModes >( new CustodianModes[]{ CustodianModes.DefaultMode, CustodianModes.UndoRedoMode } );
			SkippedStates = new List< CustodianStates >( new CustodianStates[]{ CustodianStates.Initializing, CustodianStates.Deleting } );

			Instance = this;
		}

		public static ScriptNameCustodian Instance { get; private set;}

		/// <summary>
		/// Returns ExecuteOriginalFunctionality on every path that does not throw; the new value is
		/// checked here but never altered.
		/// </summary>
		public CustodianResult SettingValue<TValueType>( INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, ref TValueType aNewValue, CustodianPropertyFlag aFlags ) {
			if( State == CustodianStates.Deleting ) {
				return CustodianResult.ExecuteOriginalFunctionality;
			}
			if( Custodians.Instance.GlobalMode != CustodianModes.DefaultMode  ) {
				return CustodianResult.ExecuteOriginalFunctionality;
			}
			var lModel = aTargetObject as IModelWithScriptingName;
			// Namespace and variable snapshots are exempt from validation and uniqueness checks,
			// and namespace snapshots are also left out of the pool compared against.
			if( lModel != null && aPropertyName == "ScriptingName" && !( aTargetObject is NamespaceSnapshot ) && !( aTargetObject is VariableSnapshot ) ) {
				var lNewValue = aNewValue as string;
				Elravo.Editor.Scripting.ScriptingManager.EnsureValidScriptingName( lNewValue, lModel, true );
				var lNamespace = aTargetObject as Namespace;
				if( lNamespace != null ) {
					var lChangedNamespaces = new List<Namespace> { lNamespace };
					// The namespace being renamed is passed alongside the candidate name and the
					// pool of existing namespaces.
					if( !CustodianHelpers.IsUniqueName<Namespace>( lChangedNamespaces, lNewValue, ModelRepository.Instance.GetModels<Namespace>().Where( aNamespace => !( aNamespace is NamespaceSnapshot ) ), aNamespace => aNamespace.ScriptingName ) ) {
						throw new CustodianHelpers.NameNotUniqueException( lNewValue, lNamespace );
					}
				}
				var lVariable = aTargetObject as Variable;
				if( lVariable != null ) {
					var lParent = lVariable.Parent as IModelWithVariables;
					var lChangedVariables = new List<Variable> { lVariable };
					if( !CustodianHelpers.IsUniqueName<Variable>( lChangedVariables, lNewValue, lParent.Variables, aVariable => aVariable.ScriptingName ) ) {
						throw new CustodianHelpers.NameNotUniqueException( lNewValue, lVariable );
					}
				}
				( lModel as IPublicPropertyChangedRaiser ).PublicRaisePropertyChanged( "DisplayName" );
			}
			return CustodianResult.ExecuteOriginalFunctionality;
		}


		/// <summary>
		/// Runs after the change; outside default mode it still runs, but DisplayName is raised
		/// only in default mode.
		/// </summary>
		public void SetValue<TValueType>( INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags ) {
			if( State == CustodianStates.Deleting ) {
				return;
			}
			var lModel = aTargetObject as IModelWithScriptingName;
			if( lModel != null ) {
				if( aPropertyName == "ScriptingName" && Custodians.Instance.GlobalMode == CustodianModes.DefaultMode ) {
					( lModel as IPublicPropertyChangedRaiser ).PublicRaisePropertyChanged("DisplayName");
				}
				// Any property change on a Namespace, not only ScriptingName, triggers the
				// compared-property notification for ScriptingName.
				if( aTargetObject is Namespace ) {
					InvokeComparedPropertyChanged( ( aTargetObject as Namespace ), "ScriptingName" );
				}
			}

		}

	}
#endregion
#endregion


	#region ProjectSettings

	#region ProjectSettings-ICNET-1

	[Custodian( typeof( ProjectSettingsFlow ) )]
	public class ScriptSupportSettingsCustodian : CustodianBase, ICustodianSetValue {

		/// <summary>
		/// An empty skip list means this custodian runs in every custodian state.
		/// </summary>
		public ScriptSupportSettingsCustodian() {
			WorkingModes = new List< CustodianModes >( new CustodianModes[]{ CustodianModes.DefaultMode, CustodianModes.UndoRedoMode } );
			SkippedStates = new List< CustodianStates >( new CustodianStates[]{} );
		}


		public void SetValue<TValueType>( INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags ) {
			// Fires only when BuiltInScriptSupport takes a different value while not unchaining;
			// setting the same value again fires nothing.
			if( Custodians.Instance.CustodianState != CustodianStates.Unchaining && aPropertyName=="BuiltInScriptSupport" && !aOldValue.Equals( aNewValue ) ) {
				Elravo.Editor.Scripting.ScriptingManager.Instance.FireBuiltInScriptSupportChanged();
			}
		}

	}
#endregion

#endregion
}
