namespace ZalreZo.Exceptions
{
    /// <summary>
    /// Severity of a <see cref="BaseException"/>.
    /// </summary>
    public enum SeverityLevel
    {
        /// <summary>
        /// Warning is the default value; the higher value, Error, is more severe.
        /// </summary>
        Warning,
        Error
    }
}
