/*
 * Declares a thumbnail provider that checks whether it supports a file and creates a thumbnail
 * into a ThumbnailInfo. A ThumbnailFactoryEx is passed to Initialize, and Deinitialize takes no
 * arguments.
 */
using ZenreLio.Assets.Manager.Data;

namespace ZenreLio.Assets.Manager
{
   public interface IThumbnailProvider
   {
      bool IsSupported(string aFilename);
      bool CreateThumbnail(string aFilename, ThumbnailInfo aThumbnailInfo);

      void Initialize(ThumbnailFactoryEx aFactory);
      void Deinitialize();
   }
}
