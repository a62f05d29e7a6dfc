/*
 * Bind parameter token that stores its identifier and sets its category and span when constructed;
 * the span starts where the lexer stood when the token was built.
 */
using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token that represent a bind parameter.
    /// </summary>
    public class BindParameterToken : Token
    {
        public BindParameterToken(Tokenizer aTokenizer, string aIdentifier, 
            int aLineNumber, int aColumnNumber) :
            base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.BindParameter;
            BindIdentifier = aIdentifier;
            // The span is two characters longer than the identifier, so identifier "id" gives
            // Length 4, and Value reads those 4 characters from StartPosition.
            Length = aIdentifier.Length + 2;
        }

        public BindParameterToken(Tokenizer aTokenizer, IPositionedItem aPosition, string aIdentifier) :
            this(aTokenizer, aIdentifier, aPosition.LineNumber, aPosition.ColumnNumber) { }

        /// <summary>
        /// Identifier of the bind parameter.
        /// </summary>
        public string BindIdentifier { get; set; }
    }
}
