/*
 * Watches the MetaData dictionary of TraitOverrideMetaData objects. Whether an entry is added,
 * removed or replaced, the change goes to TraitManager as a chained property change on the trait
 * override that owns the metadata. The message names the metadata's property and the metadata type
 * given by the entry key.
 */
using System.Collections.Generic;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework;

namespace ZenreLio.General.ModelCustomization.Tools
{
    [Custodian(typeof(TraitOverrideMetaData))]
    public class TraitOverrideMetaDataCustodian : CustodianBase, ICustodianAddDictEntry, ICustodianRemoveDictEntry, ICustodianSetDictEntry
    {
        public TraitOverrideMetaDataCustodian()
        {
            // Runs in the standard, chained and custom modes, and lists initialization,
            // destruction, the unlocked state and raw value setting as skipped states.
            WorkingModes = new List<CustodianModes>(new CustodianModes[] { CustodianModes.Standard, CustodianModes.Chained, CustodianModes.Custom });
            SkippedStates = new List<CustodianStates>() { CustodianStates.Initializing, CustodianStates.Destroying, CustodianStates.Unlocked, CustodianStates.InvokingCustodianSetRawValues };
        }

        /// <summary>
        /// Shared by all three dictionary hooks. Without a TraitManager instance, or for changes
        /// outside "MetaData", or when the metadata has no parent, nothing is raised.
        /// </summary>
        private static void HandleTraitPropertyChanged(object aTargetObject, string aPropertyName, object aKey)
        {
            if (TraitManager.Instance == null)
            {
                return;
            }
            TraitOverrideMetaData lMetaData;
            if ((lMetaData = aTargetObject as TraitOverrideMetaData) != null)
            {
                // The parent is cast directly to TraitOverride; a null parent only skips the
                // notification.
                TraitOverride lContainingTrait = (TraitOverride)lMetaData.Parent;
                if (aPropertyName == "MetaData" && lContainingTrait != null)
                {
                    // The entry key is cast to MetaDataTypes, so the raised change names the kind
                    // of metadata that changed.
                    TraitManager.Instance.RaiseChainedTraitPropertyChanged(lContainingTrait, lMetaData.PropertyName, (TraitOverrideMetaData.MetaDataTypes)aKey);
                }
            }
        }

        public void AddDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName,
            IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue, CustodianDictionaryFlag aFlags)
        {
            HandleTraitPropertyChanged(aTargetObject, aPropertyName, aKey);
        }

        public void RemoveDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName,
            IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue, CustodianDictionaryFlag aFlags)
        {
            HandleTraitPropertyChanged(aTargetObject, aPropertyName, aKey);
        }

        /// <summary>
        /// A replaced entry is reported like an addition or a removal; the old and new values are
        /// not passed on.
        /// </summary>
        public void SetDictEntry<TKey, TValue>( object aTargetObject, string aPropertyName, string aParentPropertyName,
            IDictionary<TKey, TValue> aDict, TKey aKey, TValue aOldValue, TValue aNewValue, CustodianDictionaryFlag aFlags )
        {
            HandleTraitPropertyChanged(aTargetObject, aPropertyName, aKey);
        }
    }
}
