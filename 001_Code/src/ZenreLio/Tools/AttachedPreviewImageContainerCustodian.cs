/*
 * Watches ModelDependency objects for changes to CurrentModel. When the dependency's parent has a
 * preview image, it resets the parent's view box in Live mode and clears the cached view box for
 * the previously referenced model. It works in Live and Edit modes and is skipped while loading.
 */
using System.ComponentModel;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using ZenreLio.Assets.Manager;

namespace ZenreLio.Tools
{
	public class AttachedPreviewImageContainerCustodian : CustodianBase, ICustodianSetValue
	{
		public AttachedPreviewImageContainerCustodian()
		{
			WorkingModes = new System.Collections.Generic.List<CustodianModes> { CustodianModes.Live, CustodianModes.Edit };
			SkippedStates = new System.Collections.Generic.List<CustodianStates> { CustodianStates.Loading };
		}

		public void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags)
		{
			ModelDependency lPreviewImageDependency = aTargetObject as ModelDependency;

			if (lPreviewImageDependency != null && aPropertyName == "CurrentModel")
			{
				IModelWithPreviewImage owner = lPreviewImageDependency.Parent as IModelWithPreviewImage;

				if (owner != null)
				{
					if (Custodians.Instance.Mode == CustodianModes.Live)
					{
						// A zero-sized box fails the width and height check in
						// ElravoPreviewImageContainerHelper.GetViewBox, so the box is derived
						// again rather than reusing the stale one.
						owner.PreviewImageViewBox = new System.Windows.Rect(0, 0, 0, 0);

						owner.PreviewImageViewBoxMode = PreviewImageViewBoxModes.FromAssetDefinition;
					}

					ModelReference<BaseModel> lModelReference = aOldValue as ModelReference<BaseModel>;

					// Id 0 stands for no reference, matching the 0 that GetPreviewImageAssetId
					// returns when no asset is found.
					if (lModelReference != null && lModelReference.Id != 0)
					{
						AssetManager.ClearPreviewImageViewBoxCache(lModelReference.Id, owner);
					}
				}
			}
		}
	}
}
