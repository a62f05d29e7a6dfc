/*
 * Watches FeatureStorage changes through the custodian framework and keeps the feature override
 * decorators in step with them. Every add, remove or replace of a dictionary entry goes to one
 * handler. For ValueOverrides, that handler finds the matching trait decorator and raises a
 * chained Value change on it. A change to OriginTemplate instead rebuilds the decorators of the
 * storage's parent model. Both paths reach that model by casting storage.Parent to
 * IModelWithFeatureStorage, and both go through the TraitManager singleton.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using ZenreLio.General.ModelCustomization.Tools;
using ZalreZo.StaticUtils;


namespace ZenreLio.General.ModelCustomization.Tools
{
    [Custodian(typeof(FeatureStorage))]
    public class FeatureStorageUndoRedoCustodian : CustodianBase, ICustodianSetValue, ICustodianAddDictEntry, ICustodianSetDictEntry, ICustodianRemoveDictEntry
    {
        public FeatureStorageUndoRedoCustodian()
        {
            // Active in the normal mode and both silent model modes. Skipped while a model is
            // being deleted in either direction, chained or unchained, so those transitions raise
            // no trait notifications.
            WorkingModes = new List<CustodianModes>() { CustodianModes.ModelNormal, CustodianModes.ModelSilentNoNotify, CustodianModes.ModelSilentNotify };
            SkippedStates = new List<CustodianStates>(){CustodianStates.ModelDeletingDown, CustodianStates.ModelDeletingUp, CustodianStates.ModelUnchaining, CustodianStates.ModelChaining};

        }

        /// <summary>
        /// The dictionary key, not the value, identifies the changed trait and is cast to
        /// ModelReference&lt;TraitOverride&gt;. This lets one handler serve add, remove and set
        /// alike.
        /// </summary>
        private static void HandleTraitPropertyChanged(object aTargetObject, string aPropertyName, object aKey)
        {
            if ( aPropertyName != "ValueOverrides")
                return;

            // Returns without notifying when no trait manager exists.
            if (TraitManager.Instance == null)
                return;

            // The lookup runs through DebugUtils.DoGracefully, and each null check below ends it
            // silently when a link is missing.
            DebugUtils.DoGracefully(() =>
                                        {
                                            FeatureStorage storage = aTargetObject as FeatureStorage;
                                            if (storage != null)
                                            {
                                                var parent = (IModelWithFeatureStorage)storage.Parent;

                                                var featureTrait = ((ModelReference<TraitOverride>)aKey).Model;
                                                if (featureTrait != null && featureTrait.Parent != null)
                                                {
                                                    // A null result from the manager means no
                                                    // notification is raised for this parent.
                                                    var features = TraitManager.Instance.TryGetFeatureOverrideDecorators(parent);

                                                    if (features != null)
                                                    {
                                                        FeatureBlueprint feature = (FeatureBlueprint)featureTrait.Parent;
                                                        // Matching is by id at both levels. For example, a
                                                        // trait whose Parent blueprint has Id 7 selects the
                                                        // first decorator whose FeatureBlueprint.Id is 7.
                                                        // Within that decorator, the first trait decorator
                                                        // whose FeatureBaseTrait.Id equals the trait's Id is
                                                        // chosen.
                                                        var override_feature = features.Cast<FeatureOverrideDecorator>()
                                                            .FirstOrDefault(d => d.FeatureBlueprint.Id == feature.Id);

                                                        if (override_feature != null)
                                                        {
                                                            var trait = override_feature.Traits.Cast<TraitOverrideDecorator>()
                                                            .FirstOrDefault(d => d.FeatureBaseTrait.Id == featureTrait.Id);

                                                            if (trait != null)
                                                            {
                                                                // The change is raised on the decorator's Value with
                                                                // Value metadata, so listeners bound to the
                                                                // decorator see the new override.
                                                                TraitManager.Instance.RaiseChainedTraitPropertyChanged(trait, "Value",
                                                                                                                       TraitOverrideMetaData.MetaDataTypes.Value);
                                                            }
                                                        }
                                                    }
                                                }

                                            }
                                        });
        }
        
        #region ICustodianAddDictEntry Members

        public void AddDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName,
                                               IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue,
                                               CustodianDictionaryFlag aFlags)
        {
            HandleTraitPropertyChanged(aTargetObject, aPropertyName, aKey);
        }

        #endregion

        #region ICustodianRemoveDictEntry Members

        public void RemoveDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName,
                                                  IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue,
                                                  CustodianDictionaryFlag aFlags)
        {
            // Removal reports the same Value change as add and set, because the handler does not
            // tell them apart.
            HandleTraitPropertyChanged(aTargetObject, aPropertyName, aKey);
        }

        #endregion

        #region ICustodianSetDictEntry Members

        public void SetDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName,
                                               IDictionary<TKey, TValue> aDict, TKey aKey, TValue aOldValue, TValue aNewValue,
                                               CustodianDictionaryFlag aFlags)
        {
            HandleTraitPropertyChanged(aTargetObject, aPropertyName, aKey);
        }

        #endregion


        #region ICustodianSetValue Members

        public void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue,
                                         TValueType aNewValue, CustodianPropertyFlag aFlags)
        {
            // A rebuild happens only for OriginTemplate, and only when the storage reports IsSane
            // and has a parent model.
            if (aPropertyName == "OriginTemplate")
            {
                var featureStorage = aTargetObject as FeatureStorage;
                if (featureStorage != null && featureStorage.IsSane)
                {
                    IModelWithFeatureStorage model = (IModelWithFeatureStorage)featureStorage.Parent;
                    if ( model != null )
                        DebugUtils.DoGracefully(() => TraitManager.Instance.UpdateFeatureOverrideDecorators(model));
                }
            }
        }

        #endregion
    }
}
