/*
 * Delimiter token that takes its one character from the lexer as soon as it is constructed.
 */
using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token representing a delimiter character, i.e. ',' or '.'.
    /// </summary>
    public class DelimiterToken : Token
    {
        public DelimiterToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber) : base(aTokenizer, aLineNumber,aColumnNumber)
        {
            Category = TokenCategory.Delimiter;
            Length = 1;
            // The base constructor has already set StartPosition to the lexer position, so Value
            // covers this one consumed character.
            aTokenizer.Lexer.GetNextChar();
        }

        public DelimiterToken(Tokenizer aTokenizer, IPositionedItem aPosition) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber) { }

      
    }
}
