namespace ZalreZo.Data
{
    /// <summary>
    /// Unit of a requested size.
    /// </summary>
    public enum SizeMode
    {
        /// <summary>
        /// Pixel is the default value (0) of a SizeMode field.
        /// </summary>
        Pixel,
        Mm
    }
}
