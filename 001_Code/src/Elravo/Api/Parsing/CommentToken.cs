using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token that represent a comment in the input stream. Comments can either be block comments
    /// (e.g. /* Comment */) or line comments (e.g. -- Comment). Line comments are started by two
    /// dashes (--) and end linewise.
    /// </summary>
    public class CommentToken : Token
    {
        /// <summary>
        /// Enumeration of all comment kinds.
        /// </summary>
        public enum CommentKind
        {
            /// <summary> Line comment, e.g. '--' </summary>
            SingleLine,
            /// <summary> Block comment, e.g. '/*' '*/' </summary>
            MultiLine
        }

        public CommentKind Kind { get; set; }
        public string CommentText { get; set; }

        public CommentToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber) : 
            base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.Comment;
        }

        public CommentToken(Tokenizer aTokenizer, IPositionedItem aPosition) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber) { }

        /// <summary>
        /// Parse a single line comment, e.g. '-- Some comment'
        /// </summary>
        public void ParseLineComment()
        {
            var vLex = Tokenizer.Lexer;
            StartPosition = vLex.TextPos;
            // Substring(2) drops the two leading dashes, so "-- note" gives " note".
            var vComment = Tokenizer.Lexer.GetRestOfLine().Substring(2);
            // Length is taken before skipping to the next line, so the line break is not part of
            // the token.
            Length = vLex.TextPos - StartPosition;
            Tokenizer.Lexer.SkipToNextLine();
            Kind = CommentKind.SingleLine;
            CommentText = vComment;
        }

        /// <summary>
        /// Parse a multi line comment, e.g. '/* line 1
        /// line 2 */'
        /// </summary>
        public void ParseBlockComment()
        {
            var vLex = Tokenizer.Lexer;
            StartPosition = vLex.TextPos;

            char vChar;
            while (vLex.NextChar(out vChar))
            {
                if (vChar == '*' && vLex.PeekChar() == '/')
                {
                    vLex.GetNextChar();
                    break;
                }
            }

            Length = vLex.TextPos - StartPosition;
            Kind = CommentKind.MultiLine;
            // Value reads StartPosition and Length, so Length must be set first. Unlike line
            // comments, the text is the raw consumed span.
            CommentText = Value;
        }

        public override string ToString()
        {
            return base.ToString() + string.Format("  Kind: {0}\r\n", Kind);
        }
    }
}
