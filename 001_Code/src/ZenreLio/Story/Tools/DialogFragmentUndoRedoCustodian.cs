using Elravo.ModelFramework.Custodian;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZenreLio.Story.Tools
{
    /// <summary>
    /// Handle undo/redo for undone/redone commands which occur during CustodianMode.UndoRedo.
    /// <para>In UndoRedo mode the Expression gets automatically updated according to Text.
    /// However if Text is reverted to an empty like by an undo/redo, no property change occurs on Text.
    /// That does mean the following undo/redo button is also disabled because ICommand thinks the state has not changed due the revert to empty.
    /// To overcome this issue, we forcefully change the state. </para>
    /// </summary>
    [Custodian(typeof(DialogFragment))]
    public class DialogFragmentUndoRedoCustodian : Elravo.ModelFramework.Custodian.CustodianBase, Elravo.ModelFramework.Custodian.ICustodianSetValue
    {
        #region Construction
        public DialogFragmentUndoRedoCustodian()
        {
            // Custom and AutoCorrect run alongside UndoRedo, so this custodian also sees Text
            // changes outside undo/redo.
            WorkingModes = new List<CustodianModes>() { CustodianModes.Custom, CustodianModes.UndoRedo, CustodianModes.AutoCorrect };
            SkippedStates = new List<CustodianStates>();
        }
        #endregion

        #region ICustodianSetValue
        public void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags)
        {
            // Only Text changes matter here. Every other property passes through untouched.
            if (aPropertyName == "Text")
            {
                // The Custodian attribute binds this class to DialogFragment, so the cast assumes
                // that type.
                DialogFragment lFragment = (DialogFragment)aTargetObject;
                // This self-assignment goes through the DisplayName setter to force the state
                // change described above. Removing it as a no-op leaves undo/redo disabled after a
                // revert to empty Text.
                lFragment.DisplayName = lFragment.DisplayName;
            }
        }
        #endregion
    }
}
