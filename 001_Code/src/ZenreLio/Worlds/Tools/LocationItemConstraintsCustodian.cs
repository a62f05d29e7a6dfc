/*
 * Clamps path line widths and item outline sizes through LocationHelper while the values are being
 * set, in undo and redo modes, outside the Restore and Load states. Values are rewritten through
 * the ref parameter, and every path returns ValueAccepted.
 */
namespace ZenreLio.Worlds.Tools
{
    using System.ComponentModel;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Custodian;

    [Custodian(typeof(Spot))]
    [Custodian(typeof(LocationImage))]
    [Custodian(typeof(LocationText))]
    [Custodian(typeof(Path))]
    [Custodian(typeof(Zone))]
    public class LocationItemConstraintsCustodian : CustodianBase, ICustodianSettingValue
    {
        public LocationItemConstraintsCustodian()
        {
            WorkingModes = new System.Collections.Generic.List<CustodianModes> { CustodianModes.Undo, CustodianModes.Redo };
            SkippedStates = new System.Collections.Generic.List<CustodianStates> { CustodianStates.Restore, CustodianStates.Load };
        }

        public CustodianResult SettingValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, ref TValueType aNewValue, CustodianPropertyFlag aFlags)
        {
            // Values read during deserialization are accepted as stored, without clamping.
            if (this.State == CustodianStates.DeSerialization)
            {
                return CustodianResult.ValueAccepted;
            }

            if (Custodians.Instance.GlobalMode != CustodianModes.None)
            {
                // Shortcut for Undo/Redo/Notifications
                return CustodianResult.ValueAccepted;
            }

            // The round trip through object requires the property value to be a double; any other
            // type throws InvalidCastException.
            if (aTargetObject is Path && aPropertyName == "LineWidth")
            {
                aNewValue = (TValueType)(object)LocationHelper.EnsureValidLineWidth((double)(object)aNewValue);
            }

            if (aTargetObject is IModelWithOutline && aPropertyName == "OutlineSize")
            {
                aNewValue = (TValueType)(object)LocationHelper.EnsureValidOutlineSize((double)(object)aNewValue);
            }

            return CustodianResult.ValueAccepted;
        }
    }
}
