/*
 * Keeps the model repository and sorted-list notifications in step as elements enter or leave an
 * Anchors collection. The constructor registers the Anchors of images and texts as both child
 * getters and observable-list getters, then publishes itself through the static Instance. Removal
 * happens in two steps: RemovingElement calls Unchaining before the element leaves the list, and
 * RemoveElement then calls UnchainingFinished and raises a Remove notification.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Elravo.ModelFramework;
using Elravo.ModelFramework.ComputedObservableCollections;
using Elravo.ModelFramework.Custodian;

namespace ZenreLio.Worlds.Tools
{
    [Custodian(typeof(LocationText))]
    [Custodian(typeof(IModelWithAnchors))]
    [Custodian(typeof(LocationImage))]
    [Custodian(typeof(LocationItemAnchor))]
    public class LocationItemAnchorCustodian : NotifierCustodianBase<IModelWithAnchors>, ICustodianAddElement, ICustodianRemoveElement, ICustodianRemovingElement
    {
        public LocationItemAnchorCustodian()
        {
            ChildrenGetters.Add(typeof(LocationImage), mdl => mdl.Anchors);
            ChildrenGetters.Add(typeof(LocationText), mdl => mdl.Anchors);
            ChildrenObservableListGetters.Add(typeof(LocationImage), mdl => mdl.Anchors);
            ChildrenObservableListGetters.Add(typeof(LocationText), mdl => mdl.Anchors);
            // Instance holds the most recently constructed custodian; each new construction
            // replaces it.
            Instance = this;
        }

        public void AddElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            // During integrity checks an added anchor is neither finished in the repository nor
            // announced. Collections other than Anchors are ignored in every state.
            if (Custodians.Instance.CustodianState != CustodianStates.CheckIntegrity && aPropertyName == "Anchors")
            {
                ModelRepository.Instance.ChainingFinished(aValue as BusinessModel);
                RaiseSortedListNotifier(aValue as BusinessModel, NotifyCollectionChangedAction.Add);
            }
        }

        public CustodianResult RemovingElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            if (aPropertyName == "Anchors")
            {
                ModelRepository.Instance.Unchaining(aValue as BusinessModel);
            }
            // Returns Irrelevant for every collection, Anchors included.
            return CustodianResult.Irrelevant;
        }

        public void RemoveElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            if (aPropertyName == "Anchors")
            {
                ModelRepository.Instance.UnchainingFinished(aValue as BusinessModel);
                RaiseSortedListNotifier(aValue as BusinessModel, NotifyCollectionChangedAction.Remove);
            }
        }

        public static LocationItemAnchorCustodian Instance { get; private set; }
    }
}
