/*
 * Keeps the outline of spots and zones in step with their background colour. When the background
 * changes and the outline matched the old background, the outline takes the new colour but keeps
 * its own alpha.
 */
namespace ZenreLio.Worlds.Tools
{
    using System.ComponentModel;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Custodian;
    using Elravo.ModelFramework.Types;

    [Custodian(typeof(Spot))]
    [Custodian(typeof(Zone))]
    public class SpotBackgroundColorCustodian : CustodianBase, ICustodianSetValue
    {
        public SpotBackgroundColorCustodian()
        {
            WorkingModes = new System.Collections.Generic.List<CustodianModes> { CustodianModes.Undo, CustodianModes.Redo };
            SkippedStates = new System.Collections.Generic.List<CustodianStates> { CustodianStates.Restore };
        }

        public void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags)
        {
            if (aPropertyName != CBackgroundColor.BackgroundColorProperty)
            {
                return;
            }

            if (aParentPropertyName == "OutlineColor")
            {
                // we're setting the value from our side, so do nothing special
                return;
            }

            var marker = aTargetObject as IModelWithOutline;
            if (marker == null)
            {
                return;
            }

            var newColor = aNewValue as Color;
            var oldColor = aOldValue as Color;

            // check if our outline was the same, if then set the outline color manually
            Color oldOutlineColor = marker.OutlineColor;
            // An outline that already differed from the old background was chosen on its own and
            // is left alone.
            if (oldOutlineColor.IsSameColor(oldColor) == false)
            {
                return;
            }

            // now set the outline, but carry the alpha
            Color newOutlineColor = new Color(newColor) { Alpha = marker.OutlineColor.Alpha };
            // For example, if the outline counted as the same as an old red background and the new
            // background is blue, the outline turns blue and keeps its previous alpha, such as
            // 1.0.
            marker.OutlineColor = newOutlineColor;
        }
    }
}
