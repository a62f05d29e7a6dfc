using System.Collections.Generic;
using System.ComponentModel;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Worlds.Tools {
  /// <summary>
  /// Keeps a location image in step with its image asset when that asset is replaced. Name,
  /// background colour and preview follow the new asset only where they still matched the old one.
  /// </summary>
  public class AttachedLocationImageCustodian : CustodianBase, ICustodianSetValue {
    public AttachedLocationImageCustodian() {
      WorkingModes = new List<CustodianModes> {
                                                CustodianModes.Synchronize,
                                                CustodianModes.Template
                                              };
      // Not applied while loading, so values read from storage are not overwritten.
      SkippedStates = new List<CustodianStates> {
                                               CustodianStates.Loading
                                             };
    }

    public void SetValue<TValueType>( INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags ) {
      if ( !( aTargetObject is ModelDependency ) ) {
        return;
      }

      if ( aPropertyName != "CurrentModel" ) {
        return;
      }

      LocationImage lOwnerOfImage = ( aTargetObject as ModelDependency ).Parent as LocationImage;

      if ( lOwnerOfImage == null ) {
        // this does not pertain to the location image's image asset, we can't work with it.
        return;
      }

      ModelReference<BaseModel> lNewModelReference = aNewValue as ModelReference<BaseModel>;
      ModelReference<BaseModel> lOldModelReference = aOldValue as ModelReference<BaseModel>;

      // Only a swap between two references, the new one non-zero, is handled. A first assignment
      // or a clearing leaves the owner as it is.
      if ( lOldModelReference == null || lNewModelReference == null || lNewModelReference.Id == 0 ) {
        return;
      }

      if ( Custodians.Instance.Mode != CustodianModes.Synchronize ) {
        return;
      }

      // If the old model is gone, the names cannot be compared, so the new name is taken.
      // Otherwise a name the user changed is kept.
      if ( !( lOldModelReference.IsAlive ) || ( lOwnerOfImage.ImageAsset.IsCurrentModelValid && lOwnerOfImage.DisplayName == lOldModelReference.Model.DisplayName ) ) {
        // only do this, if we didn't manage to update the DisplayName change OR if we're the original source asset.
        lOwnerOfImage.DisplayName = lNewModelReference.Model.DisplayName;
      }

      if ( ( !( lOldModelReference.IsAlive ) || lOwnerOfImage.BackgroundColor.IsSameColor( ( lOldModelReference.Model as IModelWithBackgroundColor ).BackgroundColor ) ) ) {
        // only do this, if we didn't manage to update the BackgroundColor change OR if we're the original source asset.
        Color lColor = new Color( ( lNewModelReference.Model as IModelWithBackgroundColor ).BackgroundColor );
        // Only the colour follows the asset; the owner's own alpha is kept.
        lColor.Alpha = lOwnerOfImage.BackgroundColor.Alpha;
        lOwnerOfImage.BackgroundColor = lColor;
      }

      // The preview follows only while it is empty or still points at the old image asset. A
      // preview chosen separately stays.
      bool lDoSetPreview = 
        !lOwnerOfImage.PreviewImageAsset.IsCurrentModelValid || // preview image not set
        (lOwnerOfImage.ImageAsset.IsCurrentModelValid && lOwnerOfImage.PreviewImageAsset.CurrentModel.Id == lOldModelReference.Id); // image asset and preview image are equal?

      if ( lDoSetPreview ) {
        lOwnerOfImage.PreviewImageAsset.CurrentModel = lNewModelReference;
      }
    }
  }
}
