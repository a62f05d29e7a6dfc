using System;
using System.Collections.Generic;
using System.IO;

namespace ZalreZo.Data
{
    /// <summary>
    /// Categories of asset files.
    /// </summary>
    public static class FileCategory
    {
        [Flags]
        public enum Names
        {
            None = 0,
            Image = 1
        }

        // the image formats the Windows Imaging Component decodes
        private static readonly Dictionary<string, Names> sCategoryOfExtension = new Dictionary<string, Names>(StringComparer.OrdinalIgnoreCase)
        {
            { ".bmp", Names.Image }, { ".dib", Names.Image }, { ".png", Names.Image }, { ".gif", Names.Image },
            { ".jpg", Names.Image }, { ".jpeg", Names.Image }, { ".jpe", Names.Image }, { ".jfif", Names.Image },
            { ".tif", Names.Image }, { ".tiff", Names.Image }, { ".ico", Names.Image },
            { ".wdp", Names.Image }, { ".jxr", Names.Image }, { ".hdp", Names.Image }, { ".dds", Names.Image }
        };

        /// <summary>
        /// Category of a file by its extension; None when the extension belongs to no category.
        /// </summary>
        public static Names GetCategory(string aFilename)
        {
            Names category;
            string extension = string.IsNullOrEmpty(aFilename) ? null : Path.GetExtension(aFilename);
            return extension != null && sCategoryOfExtension.TryGetValue(extension, out category) ? category : Names.None;
        }
    }
}
