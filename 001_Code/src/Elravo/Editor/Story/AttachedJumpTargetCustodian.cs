using System.Collections.Generic;
using System.ComponentModel;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using ZenreLio.Story;

namespace Elravo.Editor.Story
{
  /// <summary>
  /// Attached to <see cref="Jump.Target"/>: when the target changes, the target pin is kept an input pin of the new target
  /// (the first one, as JumpTargetPinFix does, or none) and the jump's display name is raised.
  /// </summary>
  public class AttachedJumpTargetCustodian : CustodianBase, ICustodianSetValue
  {
    public AttachedJumpTargetCustodian()
    {
      // The custodian has no working modes. It is skipped during load, cloning, destruction and
      // version conversion, so those steps do not rewrite the target pin.
      WorkingModes = new List<CustodianModes>();
      SkippedStates = new List<CustodianStates> { CustodianStates.ModelLoad, CustodianStates.Cloning, CustodianStates.ModelDestruction, CustodianStates.VersionConversion };
    }

    public void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags)
    {
      ModelDependency lTarget = aTargetObject as ModelDependency;
      Jump lJump = lTarget == null ? null : lTarget.Parent as Jump;
      // Only a change to CurrentModel on a dependency whose parent is a Jump is handled.
      if (lJump == null || aPropertyName != "CurrentModel")
      {
        return;
      }

      ConnectableModel lTargetModel = lTarget.CurrentModel.Model as ConnectableModel;
      Pin lPin = lJump.TargetPinReference == null ? null : lJump.TargetPinReference.Model;
      if (lTargetModel == null || lTargetModel.InputPins.Count == 0)
      {
        // An existing empty reference (Id 0) is left in place. A missing reference, or one that
        // points at a pin, is replaced by an empty reference.
        if (lJump.TargetPinReference == null || lJump.TargetPinReference.Id != 0)
        {
          lJump.TargetPinReference = new ObservablePinReference();
        }
      }
      else if (lPin == null || !lTargetModel.InputPins.Contains(lPin))
      {
        // A pin that is not an input pin of the new target is replaced by the target's first input
        // pin.
        lJump.TargetPinReference = new ObservablePinReference(lTargetModel.InputPins[0]);
      }

      // Raised even when the pin reference was left unchanged.
      lJump.PublicRaisePropertyChanged("DisplayName");
    }
  }
}
