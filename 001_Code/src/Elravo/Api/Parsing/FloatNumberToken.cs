using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token that represent a floating point number.
    /// </summary>
    public class FloatNumberToken : Token
    {
        /// <summary>
        /// Leaves StartPosition, Length, NumberValue and TypeSpecifier for the caller to set. Until
        /// Length is set, Value is empty.
        /// </summary>
        public FloatNumberToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber) : base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.FloatNumber;
        }

        public FloatNumberToken(Tokenizer aTokenizer, IPositionedItem aPosition) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber) { }

        public double NumberValue { get; set; }
        /// <summary>
        /// Type specifier of the number, <c>''</c>, <c>'f'</c> or <c>'d'</c>.
        /// </summary>
        public string TypeSpecifier { get; set; }
    }
}
