/*
 * Keeps trait override views in step when a value held inside a trait override changes. Every
 * list, dictionary and property hook forwards only the target object to one static handler. The
 * handler walks up the target's parents to the nearest FeatureStorage or TraitOverrideMetaData
 * and, through TraitManager, raises a chained trait property change on the matching trait and
 * decorators. It works in editor, undo and redo modes, and is skipped during the init, logon,
 * reset and exit states.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Legacies;
using Elravo.ModelFramework.Utils;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Implementation of the <see cref="ICustodian"/> interface for observable collections & associative arrays
    /// of the dependency type <see cref="EnumTraitValueEntry"/>.
    /// 
    /// Maintains the <see cref="TraitOverrideValue"/> model when those collections are modified.  
    /// </summary>
    [Custodian(typeof(EnumTraitValueEntry))]
    [Custodian(typeof(ReferenceStripTraitValueModelDependencyCollection))]
    public class TraitOverrideValueModelCustodian : CustodianBase, 
                                                    ICustodianSetValue, 
                                                    ICustodianAddElement, 
                                                    ICustodianRemoveElement, 
                                                    ICustodianSetElement, 
                                                    ICustodianAddDictEntry,
                                                    ICustodianSetDictEntry, 
                                                    ICustodianRemoveDictEntry
    {
        /// <summary>
        /// Undo and redo are included among the working modes, so restoring a value also refreshes
        /// the dependent traits and decorators.
        /// </summary>
        public TraitOverrideValueModelCustodian()
        {
            WorkingModes = new List<CustodianModes> { CustodianModes.Editor, CustodianModes.Undo, CustodianModes.Redo };
            SkippedStates = new List<CustodianStates> { CustodianStates.Init, CustodianStates.Logon, CustodianStates.Reset, CustodianStates.Exit };
        }


        /// <summary>
        /// The target must be a HierarchicalModel, or the cast below throws. Every lookup that
        /// finds nothing ends the method quietly, so a value outside any trait structure causes no
        /// event.
        /// </summary>
        public static void HandleTraitValuePropertyChanged(object aTargetObject)
        {
            // Without a TraitManager instance there is nothing to notify, so the method does
            // nothing.
            if (TraitManager.Instance == null)
            {
                return;
            }

            var targetValue = (HierarchicalModel) aTargetObject;
            HierarchicalModel parent = targetValue.Parent;
            FeatureStorage featureStorage = null;
            TraitOverrideMetaData metaData = null;
            // The search starts at the parent, not at the target, and stops at the first ancestor
            // that is either kind. For value -> X -> FeatureStorage, X matches neither type, so
            // the next pass takes FeatureStorage and ends the loop with metaData still null.
            while (parent != null && featureStorage == null && metaData == null)
            {
                featureStorage = parent as FeatureStorage;
                metaData = parent as TraitOverrideMetaData;
                parent = parent.Parent;
            }

            if (featureStorage != null)
            {
                // The entry is matched by reference to the target. When nothing matches,
                // FirstOrDefault yields a default pair whose Value is null, which ends the method.
                KeyValuePair<ModelReference<TraitOverride>, object> pair = featureStorage.ValueOverrides.FirstOrDefault(aPair => ReferenceEquals(aPair.Value, aTargetObject));
                if (pair.Value == null)
                {
                    return;
                }

                // The storage's parent must implement IModelWithFeatureStorage, or this cast
                // throws. That object is later used to look up its feature override decorators.
                var objectWithFeatureStorage = (IModelWithFeatureStorage)featureStorage.Parent;
                TraitOverride trait = pair.Key.Model;
                if (trait == null)
                {
                    return;
                }

                // The trait's parent is taken to be its FeatureBlueprint. Its Id and the trait's
                // Id together pick the matching decorators below.
                var feature = (FeatureBlueprint) trait.Parent;
                if (feature == null)
                {
                    return;
                }

                ObservableList<FeatureOverride> featureOverride = TraitManager.Instance.TryGetFeatureOverrideDecorators(objectWithFeatureStorage);
                if (featureOverride == null)
                {
                    return;
                }

                FeatureOverrideDecorator featureOverrideDecorator = featureOverride.Cast<FeatureOverrideDecorator>().FirstOrDefault(aDecorator => aDecorator.FeatureBlueprint.Id == feature.Id);
                if (featureOverrideDecorator == null)
                {
                    return;
                }

                TraitOverrideDecorator traitOverrideDecorator = featureOverrideDecorator.Traits.Cast<TraitOverrideDecorator>().FirstOrDefault(aDecorator => aDecorator.FeatureBaseTrait.Id == trait.Id);
                if (traitOverrideDecorator == null)
                {
                    return;
                }

                // Only the decorator is notified here, always under the property name "Value".
                TraitManager.Instance.RaiseChainedTraitPropertyChanged(traitOverrideDecorator, "Value", TraitOverrideMetaData.MetaDataTypes.Value);
            }
            else if (metaData != null)
            {
                // The metadata's parent must be a TraitOverride that TraitManager reports as
                // ready. Otherwise no event is raised.
                var trait = metaData.Parent as TraitOverride;
                if (trait == null || !TraitManager.Instance.IsTraitReady(trait))
                {
                    return;
                }

                object value;
                // The target must be the very instance stored under the Value key. A change to
                // another metadata entry, or a missing entry, is ignored.
                if (!metaData.MetaData.TryGetValue(TraitOverrideMetaData.MetaDataTypes.Value, out value) || value != aTargetObject)
                {
                    return;
                }
                
                // The trait itself is notified first, under the metadata's own property name. Its
                // referencing decorators are notified after it.
                TraitManager.Instance.RaiseChainedTraitPropertyChanged(trait, 
                                                                       metaData.PropertyName, 
                                                                       TraitOverrideMetaData.MetaDataTypes.Value);

                // force re-validation of all referencing decorators
                List<TraitOverrideDecorator> decorators = TraitManager.Instance.GetReferencingDecoratorsForTraitOverride(trait);
                foreach (TraitOverrideDecorator decorator in decorators)
                {
                    TraitManager.Instance.RaiseChainedTraitPropertyChanged(decorator,
                                                                           metaData.PropertyName,
                                                                           TraitOverrideMetaData.MetaDataTypes.Value);
                }
            }
        }


        /// <summary>
        /// The property hook and the six collection and dictionary hooks below all ignore
        /// everything but the target. So any change to a value object, or to its lists or
        /// dictionaries, takes the same path through HandleTraitValuePropertyChanged.
        /// </summary>
        public void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName,
                                         string aParentPropertyName, TValueType aOldValue, TValueType aNewValue,
                                         CustodianPropertyFlag aFlags)
        {
            HandleTraitValuePropertyChanged(aTargetObject);
        }


        public void AddElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue,
                                             int aIndex, CustodianListCollectionFlag aFlags)
        {
            HandleTraitValuePropertyChanged(aTargetObject);
        }


        public void RemoveElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue,
                                                int aIndex, CustodianListCollectionFlag aFlags)
        {
            HandleTraitValuePropertyChanged(aTargetObject);
        }


        public void SetElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aOldValue,
                                             TElementType aNewValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            HandleTraitValuePropertyChanged(aTargetObject);
        }


        public void AddDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue,
                                               CustodianDictionaryFlag aFlags)
        {
            HandleTraitValuePropertyChanged(aTargetObject);
        }


        public void SetDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aOldValue,
                                               TValue aNewValue, CustodianDictionaryFlag aFlags)
        {
            HandleTraitValuePropertyChanged(aTargetObject);
        }


        public void RemoveDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue,
                                                  CustodianDictionaryFlag aFlags)
        {
            HandleTraitValuePropertyChanged(aTargetObject);
        }
    }
}
