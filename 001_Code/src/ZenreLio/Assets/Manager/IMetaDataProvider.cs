/*
 * Declares a metadata provider that checks whether it supports a file and extracts metadata into a
 * ThumbnailInfo. A ThumbnailFactoryEx is passed to Initialize, and Deinitialize takes no
 * arguments.
 */
using ZenreLio.Assets.Manager.Data;

namespace ZenreLio.Assets.Manager
{
   public interface IMetaDataProvider
   {
      bool IsSupported(string aFilename);
      bool ExtractMetaData(string aFilename, ThumbnailInfo aThumbnailInfo);

      void Initialize(ThumbnailFactoryEx aFactory);
      void Deinitialize();
   }
}
