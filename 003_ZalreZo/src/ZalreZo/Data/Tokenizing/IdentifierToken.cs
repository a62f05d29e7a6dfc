/*
 * Token that holds identifier text. Both constructors set the category to Identifier, and the
 * second takes its line and column from an IPositionedItem and passes them to the first.
 */
namespace ZalreZo.Data.Tokenizing
{
  public class IdentifierToken : Token
  {
    #region Properties

    public string Identifier { get; set; }

    #endregion

    #region Constructors

    public IdentifierToken(Tokenizer aTokenizer, string aIdentifier, int aLineNumber, int aColumnNumber)
      : base(aTokenizer, aLineNumber, aColumnNumber)
    {
      Category = TokenCategory.Identifier;
      Identifier = aIdentifier;
    }

    public IdentifierToken(Tokenizer aTokenizer, IPositionedItem aPosition, string aIdentifier)
      : this(aTokenizer, aIdentifier, aPosition.LineNumber, aPosition.ColumnNumber)
    {
    }

    #endregion
  }
}
