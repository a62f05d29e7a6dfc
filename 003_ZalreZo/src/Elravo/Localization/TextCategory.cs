namespace Elravo.Localization
{
    /// <summary>
    /// The texts a language change concerns.
    /// </summary>
    public enum TextCategory
    {
        /// <summary>
        /// Only value: a change concerns all texts.
        /// </summary>
        All
    }
}
