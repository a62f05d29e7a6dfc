/*
 * Installs this subclass as the shared preview-image helper at startup through its static
 * constructor. GetViewBox tries sources in order. First comes the asset's own view box when the
 * mode is FromAssetDefinition, then the stored box if it has a positive size. Next is the box
 * AssetManager computes for the resolved asset, and finally Rect.Empty. GetPreviewImageAssetId
 * supplies the asset id when the container is not itself an Asset.
 */
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Utils;
using ZenreLio.Assets;
using ZenreLio.Assets.Manager;

namespace ZenreLio.Tools
{
	[ZalreZo.Bootstrapping.RunClassConstructorOnStartUp]
	public class ElravoPreviewImageContainerHelper : PreviewImageContainerHelper
	{
		static ElravoPreviewImageContainerHelper()
		{
			InitializeForElravo();
		}

		public static void InitializeForElravo()
		{
			// Assigns the inherited sInstance, replacing whatever helper was stored there before.
			sInstance = new ElravoPreviewImageContainerHelper();
		}

		/// <summary>
		/// Gives the container's own id if it is an Asset, else the current model id of its preview
		/// asset, else 0.
		/// </summary>
		public static ulong GetPreviewImageAssetId(IModelWithPreviewImageViewBox aContainer)
		{
			Asset aContainerAsset = aContainer as Asset;

			if (aContainerAsset != null)
			{
				return aContainerAsset.Id;
			}

			IModelWithPreviewImage aPreviewImage = aContainer as IModelWithPreviewImage;

			if (aPreviewImage != null && aPreviewImage.PreviewImageAsset != null)
			{
				return aPreviewImage.PreviewImageAsset.CurrentModel.Id;
			}

			return 0;
		}

		public override Rect GetViewBox(IModelWithPreviewImageViewBox aContainer)
		{
			IModelWithPreviewImage aImageContainer = aContainer as IModelWithPreviewImage;

			// The asset's definition is used only if the referenced model is still alive.
			if (aImageContainer != null 
				&& aImageContainer.PreviewImageViewBoxMode == PreviewImageViewBoxModes.FromAssetDefinition &&
				 aImageContainer.PreviewImageAsset != null && aImageContainer.PreviewImageAsset.CurrentModel.IsAlive)
			{
				return (aImageContainer.PreviewImageAsset.CurrentModel.Model as IModelWithPreviewImageViewBox).GetPreviewImageViewBox();
			}

			// For example, a stored box of (0,0,0,0), as set by the custodian, falls through,
			// while (10,10,100,50) is returned as is.
			if (aContainer.PreviewImageViewBox.Width > 0 && aContainer.PreviewImageViewBox.Height > 0)
			{
				return aContainer.PreviewImageViewBox;
			}

			Asset previewImageContainer = aContainer as Asset;

			if (previewImageContainer == null)
			{
				// A container with no preview asset resolves id 0 here.
				previewImageContainer = new ModelReference<Asset>(GetPreviewImageAssetId(aContainer)).Model;
            }

			if (previewImageContainer != null)
			{
				return AssetManager.GetPreviewImageViewBox(previewImageContainer, aContainer);
			}

			// Reached when neither the container nor an id lookup yields an Asset.
			return Rect.Empty;
		}
	}
}
