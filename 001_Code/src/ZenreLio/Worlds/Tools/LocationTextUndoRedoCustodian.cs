/*
 * After a LocationText's Text changes in undo or redo mode, reassigns its DisplayName to itself.
 * No states are skipped, and changes to other properties are ignored.
 */
namespace ZenreLio.Worlds.Tools
{
    using Elravo.ModelFramework.Custodian;

    [Custodian(typeof(LocationText))]
    public class LocationTextUndoRedoCustodian : CustodianBase, ICustodianSetValue
    {
        public LocationTextUndoRedoCustodian()
        {
            WorkingModes = new System.Collections.Generic.List<CustodianModes> { CustodianModes.Undo, CustodianModes.Redo };
            SkippedStates = new System.Collections.Generic.List<CustodianStates>();
        }

        public void SetValue<TValueType>(System.ComponentModel.INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags)
        {
            if (aPropertyName == "Text")
            {
                // The direct cast holds because this custodian is registered only for
                // LocationText.
                LocationText locText = (LocationText)aTargetObject;
                locText.DisplayName = locText.DisplayName; // reset visuals
            }
        }
    }
}
