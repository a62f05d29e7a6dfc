namespace ZalreZo.Data
{
    /// <summary>
    /// Special characters of the lexers.
    /// </summary>
    public static class SigilTypes
    {
        public const char DQuote = '"';

        public const char Comma = ',';
    }
}
