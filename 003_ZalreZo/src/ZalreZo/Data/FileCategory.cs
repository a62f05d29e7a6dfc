using System;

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
    }
}
