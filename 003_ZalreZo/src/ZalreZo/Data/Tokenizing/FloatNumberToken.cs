/*
 * Token that holds a floating-point value and its type-specifier text. Both constructors set the
 * category to FloatNumber, and the second takes its line and column from an IPositionedItem.
 */
using ZalreZo.Data;

namespace ZalreZo.Data.Tokenizing

{
  public class FloatNumberToken : Token
  {
    #region Properties

    public double NumberValue { get; set; }

    public string TypeSpecifier { get; set; }

    #endregion

    #region Constructors

    public FloatNumberToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber)
      : base(aTokenizer, aLineNumber, aColumnNumber)
    {
      Category = TokenCategory.FloatNumber;
    }

    public FloatNumberToken(Tokenizer aTokenizer, IPositionedItem aPosition)
      : this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber)
    {
    }

    #endregion
  }
}
