/*
 * Fills in a newly added entry of an EnumTraitValueDefinition's Entries list. The custodian works
 * only in Normal mode and skips the Resetting and Undoing states. It gives the entry an internal
 * index taken from the definition's counter. It also assigns a localized display name made unique
 * among the siblings and a technical name derived from that display name. Finally, it sets Value
 * and SortIndex one above the highest values of the other entries.
 */
using System.Collections.Generic;
using System.Linq;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Utils;
using ZalreZo.StaticUtils;

namespace ZenreLio.General.ModelCustomization.Tools
{
    [Custodian(typeof(EnumTraitValueDefinition))]
	public class EnumTraitValueDefinitionCustodian : CustodianBase, ICustodianAddElement
	{
        public EnumTraitValueDefinitionCustodian()
		{
			WorkingModes = new List<CustodianModes> { CustodianModes.Normal };
			SkippedStates = new List<CustodianStates> { CustodianStates.Resetting, CustodianStates.Undoing };
		}

        public void AddElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection,
                TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            var etvd = aTargetObject as EnumTraitValueDefinition;
            if (etvd != null && aPropertyName == "Entries")
            {
                // The counter is read before it is incremented, so this entry gets the current
                // value and the next added entry gets one more.
                var nextInternalIndex = etvd.NextInternalEntryIndex;
                //Set internal index
                var val = aValue as EnumTraitValueEntry;
                // val is used without a null check, so every element added to Entries must be an
                // EnumTraitValueEntry.
                val.DoInCustodianMode(mdl => mdl.InternalIndex = nextInternalIndex);
                //Increase next internal index
                etvd.DoInCustodianMode(mdl => mdl.NextInternalEntryIndex++);

                //Generate unique name
                var newName = RootModel.Instance.TextRepository.LocalizeString(
                    "ZenreLio.General.ModelCustomization.EnumTraitTemplate.DefaultEntryName.Caption") + " (01)";
                
                newName = CustodianHelpers.GenerateUniqueName(
                    newName, val, etvd.Entries, m => m.DisplayName, true);
                val.DisplayName = newName;

                var constructed = CustodianHelpers.MakeValidTechnicalIdentifierFromDisplayName(val.DisplayName);
                
                // The technical identifier gets its own uniqueness pass against the siblings'
                // TechnicalName values, separate from the display-name pass.
                constructed = CustodianHelpers.GenerateUniqueName(
                    constructed, val, etvd.Entries, m => m.TechnicalName, true, "_", string.Empty);
                val.TechnicalName = constructed;

                //Assign highest value and highest sort index to new element.
                var maxVal = etvd.Entries.Where(mdl => mdl != val).Select(mdl => mdl.Value).DefaultIfEmpty(-1).Max();
                val.Value = maxVal + 1;

                // Same rule for SortIndex, which places the new entry after all of its siblings.
                var maxSortIndex = etvd.Entries.Where(mdl => mdl != val).Select(mdl => mdl.SortIndex).DefaultIfEmpty(-1).Max();
                val.SortIndex = maxSortIndex + 1;
            }
        }
    }
}
