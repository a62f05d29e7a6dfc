using ZalreZo.Data;
using System;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Base class for all tokens, the smallest lexical element of an expression.
    /// </summary>
    public abstract class Token : PositionedItem, ITextOffset
    {
        /// <summary>
        /// Enumeration of the different categories of tokens.
        /// </summary>
        public enum TokenCategory
        {
            /// <summary> Commentary. </summary>
            Comment,
            /// <summary> Reserved Word of the language. </summary>
            LanguageReservedWord,
            /// <summary> String literal. </summary>
            LiteralString,
            /// <summary> Reference to a design object. </summary>
            Reference,
            /// <summary> Some identifier, e.g. TextConst, Strings etc. </summary>
            Identifier,
            /// <summary> Operator. </summary>
            Operator,
            /// <summary> Delimiter (',' or '.'). </summary>
            Delimiter,
            /// <summary> Brace of any kind, i.e. '{[()]}'. </summary>
            Brace,
            /// <summary> Integer number. </summary>
            IntegerNumber,
            /// <summary> Floating point number. </summary>
            FloatNumber,
            /// <summary> Color in HTML or Silverlight color notation, i.e. RGB(Alpha). </summary>
            Color,
            /// <summary> Parameter of an stored procedure. </summary>
            BindParameter,
            /// <summary> Unclassified token. </summary>
            Unknown
        }

        /// <summary>
        /// Catery of the token.
        /// </summary>
        public TokenCategory Category { get; protected set; }

        /// <summary>
        /// Value of the token, i.e. input string that is represented by the token.
        /// </summary>
        public virtual string Value
        {
            // Value is read back from the tokenizer's text. A token with Length 0, the default,
            // gives an empty string.
            get { return Tokenizer.GetText(StartPosition, Length); }
        }

        /// <summary>
        /// Start position of the token, as index inside the lexers input string.
        /// </summary>
        public int StartPosition { get; set; }
        /// <summary>
        /// Length of the token.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Reference to the tokenizer instance that created this token.
        /// </summary>
        public Tokenizer Tokenizer { get; protected set; }

        /// <summary>
        /// Protected constructor, cannot be instanced.
        /// </summary>
        /// <param name="aTokenizer">Tokenizer which created token.</param>
        /// <param name="aLineNumber">Line of the token.</param>
        /// <param name="aColumnNumber">Column of the token.</param>
        protected Token(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber) : base(aLineNumber, aColumnNumber)
        {
            Tokenizer = aTokenizer;
            // The start position is the lexer's position when the token is constructed. Create the
            // token before consuming its characters, or reset StartPosition later, as Parse in
            // several subclasses does.
            StartPosition = Tokenizer.Lexer.TextPos;
        }

        /// <summary>
        /// Constructor uses the line and column number from another position.
        /// </summary>
        /// <param name="aTokenizer">Tokenizer which created token.</param>
        /// <param name="aPosition">Line and column number </param>
        protected Token(Tokenizer aTokenizer, IPositionedItem aPosition) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber)
        {
        }

        public override string ToString()
        {
            // Argument {3}, the value, is printed last. Line breaks in it are escaped so each
            // field stays on one line. Example: "Operator@12,2 (Line: 1, Column: 13)".
            return String.Format("{0}@{1},{2} (Line: {4}, Column: {5})\r\n  Value: {3}",
                                 Category,
                                 StartPosition, Length,
                                 Value.Replace("\r", "\\r").Replace("\n", "\\n"),
                                 this.LineNumber,
                                 this.ColumnNumber);
        }
    }
}
