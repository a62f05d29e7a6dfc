/*
 * Integer number token that only sets its category; the code that creates it must fill in the
 * length and NumberValue.
 */
using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token that represent an integer number.
    /// </summary>
    public class IntegerNumberToken : Token
    {
        public IntegerNumberToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber) : base(aTokenizer, aLineNumber,aColumnNumber)
        {
            Category = TokenCategory.IntegerNumber;
        }

        public IntegerNumberToken(Tokenizer aTokenizer, IPositionedItem aPosition) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber) { }

        /// <summary>
        /// The constructor never sets this, so it stays 0 until assigned.
        /// </summary>
        public decimal NumberValue { get; set; }
    }
}
