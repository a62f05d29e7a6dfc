using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token that represent a literal string, see <see cref="LiteralText"/>.
    /// </summary>
    public class LiteralStringToken : Token
    {
        /// <summary>
        /// A null language stands for any language, which ToString prints as "&lt;ANY&gt;".
        /// </summary>
        public LiteralStringToken(Tokenizer aTokenizer, string aLiteralText, string aLanguage,
            int aLineNumber, int aColumnNumber) :
            base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.LiteralString;
            LiteralText = aLiteralText;
            Language = aLanguage;
        }

        public LiteralStringToken(Tokenizer aTokenizer, IPositionedItem aPosition, string aLiteralText, string aLanguage) :
            this(aTokenizer, aLiteralText, aLanguage, aPosition.LineNumber, aPosition.ColumnNumber){ }

        /// <summary>
        /// Text of the literal string.
        /// </summary>
        public string LiteralText { get; set; }

        /// <summary>
        /// Technical name of the language
        /// </summary>
        public string Language { get; set; }

        public override string ToString()
        {
            // LiteralText is kept apart from Value. Value still returns the raw input span,
            // including any quoting.
            return base.ToString() + string.Format("  LiteralText: {0}\r\n  Language: {1}\r\n", LiteralText, Language ?? "<ANY>");
        }
    }
}
