/*
 * Reacts to additions and replacements in a FeatureBlueprint's TraitPositions dictionary. Both
 * dictionary hooks pass the changed key to one helper. The helper resolves the key to the
 * referenced TraitOverride and asks the TraitManager to raise a chained change of that override's
 * CellPos value.
 */
using System.Collections.Generic;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// When a trait position has changed, raises a chained property change of the trait override's cell position.
    /// </summary>
    [Custodian(typeof(FeatureBlueprint))]
    public class FeatureBlueprintUndoRedoCustodian : CustodianBase, ICustodianAddDictEntry, ICustodianSetDictEntry
	{
		public FeatureBlueprintUndoRedoCustodian()
		{
            // Besides Normal, the working modes include Undoing and Redoing, so the hooks also
            // fire while positions change through undo or redo.
            WorkingModes = new List<CustodianModes> { CustodianModes.Normal, CustodianModes.Undoing, CustodianModes.Redoing };
			SkippedStates = new List<CustodianStates> { CustodianStates.Resetting, CustodianStates.Undoing };
		}

	    public void AddDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue, CustodianDictionaryFlag aFlags)
        {
            RaiseTraitPositionIfNeeded(aTargetObject, aPropertyName, aKey);
	    }

        public void SetDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aOldValue, TValue aNewValue, CustodianDictionaryFlag aFlags)
        {
            RaiseTraitPositionIfNeeded(aTargetObject, aPropertyName, aKey);
	    }

	    private static void RaiseTraitPositionIfNeeded(object aTargetObject, string aPropertyName, object aKey)
	    {
	        var ba = aTargetObject as FeatureBlueprint;
	        // Changes to other dictionary properties, and blueprints whose Parent is null, are
	        // ignored.
	        if (ba != null && aPropertyName == "TraitPositions" &&
	            ba.Parent != null)
	        {
	            // The key is cast and dereferenced without a null check, so TraitPositions keys
	            // must be ModelReference<TraitOverride>.
	            var t = aKey as ModelReference<TraitOverride>;
	            var to = t.Model;

	            // If the reference's Model is null, no change is raised.
	            if (to != null)
	            {
                    TraitManager.Instance.RaiseChainedTraitPropertyChanged(to, "CellPos", TraitOverrideMetaData.MetaDataTypes.Value);
	            }
	        }
	    }
	}
}
