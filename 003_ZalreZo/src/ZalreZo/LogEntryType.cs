namespace ZalreZo
{
    /// <summary>
    /// Kind of a log entry. Unknown (-1) is the slot 0 of Logger.sEntryTypeChars.
    /// </summary>
    public enum LogEntryType
    {
        /// <summary>
        /// Values are used as array indexes after adding one, so a new member needs a matching char
        /// slot.
        /// </summary>
        Unknown = -1,
        Fatal,
        Error,
        Warning,
        Info,
        Attention,
        Note,
        Debug,
        Trace,
        Canceled
    }
}
