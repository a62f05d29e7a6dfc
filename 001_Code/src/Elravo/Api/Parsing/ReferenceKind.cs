namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Used by scripting to resolve token references.
    /// </summary>
    public enum ReferenceKind
    {
        /// <summary>
        /// Unknown is zero, so a default-initialized ReferenceKind reads as Unknown.
        /// </summary>
        Unknown = 0x00,
        Id = 0x01,
        Guid = 0x02,
        TechName = 0x03,
        DisplayName = 0x04,
        NumericValue = 0x05,
        ReservedName = 0x06
    }
}
