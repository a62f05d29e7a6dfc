using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ZalreZo.StaticUtils
{
    /// <summary>
    /// Helper Class for working with graphical images including windows icons and application icons. 
    /// </summary>
    public class DrawingUtils
    {
        /// <summary>
        /// Copy an image into a new image with the given dimensions.
        /// </summary>
        /// <param name="pSrcImg">the source image, its dimension must be smaller or equal to the dimension of the destination image</param>
        /// <param name="pDstWidth">the width of the destination image</param>
        /// <param name="pDstHeight">the height of the destination image</param>
        /// <param name="pFitWidth">fit the source image into the width of the dst image</param>
        /// <param name="pFitHeight">fit the source image into the height of the dst image</param>
        /// <returns>the converted image.</returns>
        public static Image CopyImage(Image pSrcImg, int pDstWidth, int pDstHeight, bool pFitWidth, bool pFitHeight)
        {
            if (pSrcImg != null)
            {
                if (!pFitWidth || !pFitHeight)
                {
                    Image lDstImg = new Bitmap(pDstWidth, pDstHeight);
                    Graphics lDstGraphics = Graphics.FromImage(lDstImg);

                    int lDstX = pFitWidth ? 0 : (pDstWidth - pSrcImg.Width) / 2;
                    int lDstY = pFitHeight ? 0 : (pDstHeight - pSrcImg.Height) / 2;

                    int lSrcW = pFitWidth ? pDstWidth : pSrcImg.Width;
                    int lSrcH = pFitHeight ? pDstHeight : pSrcImg.Height;

                    lDstGraphics.DrawImage(pSrcImg, lDstX, lDstY, lSrcW, lSrcH);
                    return lDstImg;
                }
            }
            return pSrcImg;
        }


        /// <summary>
        /// Transform an image into a byte array
        /// </summary>
        /// <param name="pImage"></param>
        /// <param name="pImageFormat"></param>
        /// <returns></returns>
        public static byte[] ImageToByteArray(Image pImage, ImageFormat pImageFormat)
        {
            MemoryStream lStream = new MemoryStream();
            pImage.Save(lStream, pImageFormat);
            lStream.Flush();
            return lStream.ToArray();
        }

        /// <summary>
        /// Create an empty image with the given dimensions and color (or white if no brush is present). 
        /// </summary>
        /// <param name="pWidth">the width.</param>
        /// <param name="pHeight">the height.</param>
        /// <param name="pBrush">the optional brush.</param>
        public static Image CreateEmptyImage(int pWidth, int pHeight, Brush pBrush)
        {
            Bitmap lEmptyImage = new Bitmap(pWidth, pHeight, PixelFormat.Format24bppRgb);
            Graphics lGraphics = Graphics.FromImage(lEmptyImage);
            lGraphics.FillRectangle(pBrush ?? Brushes.White, 0, 0, pWidth, pHeight);
            return lEmptyImage;
        }

        /// <summary>
        /// Get an image (contructed in memory) as a byte array. 
        /// </summary>
        /// <param name="pWidth">the width.</param>
        /// <param name="pHeight">the height.</param>
        /// <param name="pBrush">the brush to draw the background.</param>
        /// <param name="pFormat">the image format.</param>
        public static byte[] CreateEmptyImageData(int pWidth, int pHeight, Brush pBrush, ImageFormat pFormat)
        {
            return DrawingUtils.ImageToByteArray(DrawingUtils.CreateEmptyImage(pWidth, pHeight, pBrush), pFormat);
        }

        /// <summary>
        /// Export an icon to file.
        /// </summary>
        /// <param name="pIcon">the icon.</param>
        /// <param name="pFilename">filename.</param>
        public static void ExportIcon(Icon pIcon, string pFilename)
        {
            ExportIcon(pIcon, pFilename, ImageFormat.Png, new Size(32, 32), false);
        }

        /// <summary>
        /// Export an icon to file.
        /// </summary>
        /// <param name="pIcon">the icon.</param>
        /// <param name="pFilename">filename.</param>
        /// <param name="pImageFormat">the image format.</param>
        /// <param name="pSize">the size.</param>
        /// <param name="pScaleAllowed">scaling allowed ? true or false.</param>
        public static void ExportIcon(Icon pIcon, string pFilename, ImageFormat pImageFormat, Size pSize, bool pScaleAllowed)
        {
            Image lImage = new Bitmap(pSize.Width, pSize.Height, PixelFormat.Format32bppArgb);
            Icon lIcon = new Icon(pIcon, pSize);
            Graphics lGraphics = Graphics.FromImage(lImage);
            if (!pScaleAllowed)
            {
                lGraphics.DrawIconUnstretched(lIcon, new Rectangle(new Point(0, 0), pSize));
            }
            else
            {
                lGraphics.DrawIcon(lIcon, new Rectangle(new Point(0, 0), pSize));
            }
            lImage.Save(pFilename, pImageFormat);
        }

        /// <summary>
        /// Get an image format as a string
        /// </summary>
        /// <param name="pImageFormat"></param>
        /// <returns></returns>
        public static string GetImageFormatAsText(ImageFormat pImageFormat)
        {
            return GetImageFormatAsText(pImageFormat, null);
        }

        /// <summary>
        /// Get an image format as a string and return aUnknownText if the given format
        /// is unknown (you don't have to catch an exception) if aUnknownText is null an
        /// default text will be returned "<unknown>".
        /// </summary>
        /// <param name="pImageFormat">the image format that should be converted into a string</param>
        /// <param name="pUnknownText">the text that should returned if the image format is unknown. if null a default text ("<unknown>") will be returned</param>
        /// <returns></returns>
        public static string GetImageFormatAsText(ImageFormat pImageFormat, string pUnknownText)
        {
            if (String.IsNullOrEmpty(pUnknownText))
            {
                pUnknownText = "<unknown>";
            }
            if (pImageFormat == null)
                return pUnknownText;

            if (pImageFormat.Equals(ImageFormat.Jpeg))
                return "JPG";
            if (pImageFormat.Equals(ImageFormat.Png))
                return "PNG";
            if (pImageFormat.Equals(ImageFormat.Tiff))
                return "TIFF";
            if (pImageFormat.Equals(ImageFormat.Gif))
                return "GIF";
            if (pImageFormat.Equals(ImageFormat.Bmp))
                return "BMP";
            if (pImageFormat.Equals(ImageFormat.Icon))
                return "ICO";
            if (pImageFormat.Equals(ImageFormat.Exif))
                return "EXIF";
            return pUnknownText;
        }

        /// <summary>
        /// Get screenshot from a given window, the result is returned as bitmap.
        /// </summary>
        /// <param name="aHwnd"></param>
        /// <returns></returns>
        public static Bitmap GetWindowScreenshot(IntPtr aHwnd)
        {
            Bitmap lBitmap = null;
            Graphics lGraphics = null;

            Win32.User32.WINDOWPLACEMENT lWindowPlacement = Win32.User32.GetWindowPlacement(aHwnd);

            int lWidth = lWindowPlacement.ptLowerRight.X - lWindowPlacement.ptUpperLeft.X + 1;
            int lHeight = lWindowPlacement.ptLowerRight.Y - lWindowPlacement.ptUpperLeft.Y + 1;

            //The bitmap object specifies an area of memory that can hold pixel data.
            lBitmap = new Bitmap(lWidth, lHeight, PixelFormat.Format32bppArgb);

            //The graphics holds a representation of the GDI+ drawing surface.
            lGraphics = Graphics.FromImage(lBitmap);

            lGraphics.CopyFromScreen(lWindowPlacement.ptUpperLeft, new Point(0, 0), new Size(lWidth, lHeight), CopyPixelOperation.SourceCopy);

            return lBitmap;
        }

        /// <summary>
        /// Get the screenshot of a window as an array of bytes
        /// </summary>
        /// <param name="aHwnd"></param>
        /// <returns></returns>
        public static byte[] GetWindowScreenshotAsBytes(IntPtr aHwnd)
        {
            Bitmap lBitmap = GetWindowScreenshot(aHwnd);

            return ImageToByteArray(lBitmap, ImageFormat.Jpeg);
        }
    }

}
