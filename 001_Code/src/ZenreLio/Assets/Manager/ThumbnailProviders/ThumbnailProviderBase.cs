/*
 * Base for thumbnail providers: subclasses decide which files they support and create thumbnails,
 * using EncodeThumbnail to store a bitmap in a ThumbnailInfo. Initialize must run before encoding,
 * since EncodeThumbnail reports memory pressure to the factory it stores.
 */
namespace ZenreLio.Assets.Manager.ThumbnailProviders
{
    using System.IO;
    using System.Windows.Media.Imaging;

    using ZenreLio.Assets.Manager.Data;
    using ZalreZo;
    using ZalreZo.StaticUtils;

    public abstract class ThumbnailProviderBase : IThumbnailProvider
    {
        protected ThumbnailFactoryEx mFactory;


        public virtual void Initialize(ThumbnailFactoryEx aFactory)
        {
            mFactory = aFactory;
        }

        public virtual void Deinitialize()
        {
        }

        public abstract bool IsSupported(string aFilename);

        public abstract bool CreateThumbnail(string aFilename, ThumbnailInfo aThumbnailInfo);

        /// <summary>
        /// Encodes opaque images as JPEG at quality 90 and images with alpha as PNG, then stores
        /// the bytes and the pixel size on the entry. Memory pressure is reported as four bytes per
        /// pixel, so a 256 by 256 frame adds 262144. With the storethumbs switch, a copy is written
        /// next to the source as name.thumb.jpeg or name.thumb.png.
        /// </summary>
        protected void EncodeThumbnail(ThumbnailInfo aThumbnailEntry, string aFilename, BitmapSource aThumbnailBitmap, bool aHasAlpha)
        {
            using (MemoryStream thumbStream = new MemoryStream())
            {
                BitmapEncoder encoder;
                BitmapFrame frame = BitmapFrame.Create(aThumbnailBitmap);
                frame.Freeze();                
                mFactory.AddMemoryPressure(frame.PixelWidth * frame.PixelHeight * 4);
                if (!aHasAlpha)
                {
                    encoder = new JpegBitmapEncoder { QualityLevel = 90 };
                }
                else
                {
                    encoder = new PngBitmapEncoder();
                }

                encoder.Frames.Add(frame);

                encoder.Save(thumbStream);
                aThumbnailEntry.ThumbnailBlob = thumbStream.ToArray();
                aThumbnailEntry.ThumbnailHeight = aThumbnailBitmap.PixelHeight;
                aThumbnailEntry.ThumbnailWidth = aThumbnailBitmap.PixelWidth;

                if (CommandLineParams.HasSwitch("storethumbs"))
                {
                    string thumbFilename = aFilename + ".thumb." + (aHasAlpha ? "png" : "jpeg");
                    FileUtils.WriteBufferToFile(aThumbnailEntry.ThumbnailBlob, thumbFilename);
                }
            }
        }
    }
}
