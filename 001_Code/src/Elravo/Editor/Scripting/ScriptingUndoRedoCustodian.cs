/*
 * Reacts to namespaces added to or removed from the Children collection of a
 * GlobalVariablesFolder, keeping the model repository's chaining bookkeeping in step and raising
 * sorted-list notifications. Removal takes two calls: RemovingElement runs before the element
 * leaves the collection and starts unchaining, and RemoveElement runs afterwards to finish it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;

using Elravo.ModelFramework.ComputedObservableCollections;
using ZenreLio.Scripting;

namespace Elravo.Editor.Scripting {
	#region ScriptingUndoRedoCustodian

	[Custodian( typeof( GlobalVariablesFolder ) )]
	public class ScriptingUndoRedoCustodian :NotifierCustodianBase<GlobalVariablesFolder>, ICustodianAddElement, ICustodianRemovingElement, ICustodianRemoveElement {

		#region Custodian mechanism

		/// <summary>
		/// Set by the constructor, so it refers to the most recently created instance.
		/// </summary>
		public static ScriptingUndoRedoCustodian Instance { get; private set;}

		public ScriptingUndoRedoCustodian() { 
			Instance = this; 
		}

		#endregion

		#region ICustodianAddElement implementation
		/// <summary>
		/// Skipped while the custodians are unchaining; otherwise an added child finishes chaining
		/// before the add notification is raised.
		/// </summary>
		public void AddElement<TElementType>( object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags ) {
			if( Custodians.Instance.CustodianState != CustodianStates.Unchaining && aPropertyName=="Children" ) {
				ModelRepository.Instance.ChainingFinished( aValue as Namespace );
				RaiseSortedListNotifier( aValue as Namespace, NotifyCollectionChangedAction.Add );
			}
		}

		#endregion

		#region ICustodianRemovingElement implementation

		public CustodianResult RemovingElement<TElementType>( object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags ) {
			if( aPropertyName=="Children" ) {
				// Aspect cleanup happens only in undo/redo mode, keyed by the namespace Id.
				if( Custodians.Instance.Mode == CustodianModes.UndoRedoMode ) {
					// when a namespace is deleted, remove its aspects
					Elravo.Wpf.Framework.AspectFoundation.AspectManager.Instance.CleanupAspects( ( aValue as Namespace ).Id );
				}
				ModelRepository.Instance.Unchaining( aValue as Namespace );
			}
			// Never cancels the removal; the collection change always goes ahead.
			return CustodianResult.ExecuteOriginalFunctionality;
		}

		#endregion

		#region ICustodianRemoveElement implementation

		public void RemoveElement<TElementType>( object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags ) {
			if( aPropertyName=="Children" ) {
				ModelRepository.Instance.UnchainingFinished( aValue as Namespace );
				RaiseSortedListNotifier( aValue as Namespace, NotifyCollectionChangedAction.Remove );
			}
		}

		#endregion

	}

	#endregion

}
