namespace ZenreLio.Assets.Manager.ThumbnailProviders
{
    using System.Drawing;
    using System.Globalization;
    using System.IO;

    using ZenreLio.Assets.Manager.Data;

    /// <summary>
    /// Pixel size of image files (metadata keys of <see cref="AssetMetaDataKeys"/>), read from the file's header.
    /// </summary>
    public class ImageMetaDataProvider : IMetaDataProvider
    {
        // nothing to set up or release: the header is read per call
        public void Initialize(ThumbnailFactoryEx aFactory)
        {
        }

        public void Deinitialize()
        {
        }

        public bool IsSupported(string aFilename)
        {
            return ImageThumbnailProvider.IsDecodable(aFilename);
        }

        public bool ExtractMetaData(string aFilename, ThumbnailInfo aThumbnailInfo)
        {
            using (FileStream stream = File.OpenRead(aFilename))
            using (Image image = Image.FromStream(stream, false, false))
            {
                aThumbnailInfo.MetaData[AssetMetaDataKeys.ImageWidth] = image.Width.ToString(CultureInfo.InvariantCulture);
                aThumbnailInfo.MetaData[AssetMetaDataKeys.ImageHeight] = image.Height.ToString(CultureInfo.InvariantCulture);
            }

            return true;
        }
    }
}
