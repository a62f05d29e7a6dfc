namespace ZalreZo.Qml
{
    /// <summary>
    /// How a Qml tree is written; null stands for the defaults.
    /// </summary>
    public class QmlWriteSettings
    {
        /// <summary>
        /// Indentation per level; null or empty writes no line breaks.
        /// </summary>
        public string IndentChars { get; set; } = "  ";
    }
}
