using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token representing an identifier, i.e. a word that has no further meaning for the parser.
    /// </summary>
    public class IdentifierToken : Token
    {
        /// <summary>
        /// Length is not set here and stays 0 unless the caller sets it.
        /// </summary>
        public IdentifierToken(Tokenizer aTokenizer, string aIdentifier,
            int aLineNumber, int aColumnNumber) :
            base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.Identifier;
            Identifier = aIdentifier;
        }

        public IdentifierToken(Tokenizer aTokenizer, IPositionedItem aPosition, string aIdentifier) :
            this(aTokenizer, aIdentifier, aPosition.LineNumber, aPosition.ColumnNumber) { }

        /// <summary>
        /// Identifier text.
        /// </summary>
        public string Identifier { get; set; }
        /// <summary>
        /// True if forced by token prefix '#'.
        /// </summary>
        public bool Forced { get; set; }

        /// <summary>
        /// Returns the stored identifier, not the input span, so Value does not depend on
        /// StartPosition or Length.
        /// </summary>
        public override string Value
        {
            get { return Identifier; }
        }

        public override string ToString()
        {
            // The base text ends without a line break, and this adds one to match other tokens'
            // output.
            return base.ToString() + "\r\n";
        }
    }
}
