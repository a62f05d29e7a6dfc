using ZalreZo.Data;
using ZalreZo.Exceptions;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token that represent a brace.
    /// </summary>
    public class BraceToken : Token
    {
        /// <summary>
        /// Enumeration of all forms of a brace.
        /// </summary>
        public enum BraceForm
        {
            /// <summary> Open brace, e.g. '(' </summary>
            Open,
            /// <summary> Close brace, e.g. ')' </summary>
            Close
        }

        /// <summary>
        /// Enumeration of all kinds of braces.
        /// </summary>
        public enum BraceKind
        {
            /// <summary> Normal braces, e.g. '{' '}' </summary>
            Brace,
            /// <summary> Brakets, e.g. '[' ']' </summary>
            Bracket,
            /// <summary> Normal parenthesis, e.g. '(' ')' </summary>
            Parenthesis,
        }

        /// <summary>
        /// All opening brace characters in one string.
        /// </summary>
        private const string cOpenBraces = "{[(";
        /// <summary>
        /// All closing brace characters in one string.
        /// </summary>
        private const string cCloseBraces = "}])";

        public BraceKind Kind { get; set; }
        public BraceForm Form { get; set; }

        /// <summary>
        /// Set for closing braces with the matching open brace.
        /// </summary>
        public BraceToken MatchingBrace { get; set; }

        /// <summary>
        /// MatchingBrace starts null. Only closing braces get it set, by whoever pairs them.
        /// </summary>
        public BraceToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber) : base(aTokenizer, aLineNumber,aColumnNumber)
        {
            Category = TokenCategory.Brace;
            MatchingBrace = null;
        }

        public BraceToken(Tokenizer aTokenizer, IPositionedItem aPosition) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber) { }

        /// <summary>
        /// Parses a single brace character from the input lexer and determines its kind and form.
        /// </summary>
        public void Parse()
        {
            Length = 1;
            // StartPosition is reset here because the character is consumed now, not when the
            // token was constructed.
            StartPosition = Tokenizer.Lexer.TextPos;
            var vChar = Tokenizer.Lexer.GetNextChar();

            // The cast relies on the characters in cOpenBraces and cCloseBraces being in the same
            // order as BraceKind: index 0 is Brace, 1 is Bracket and 2 is Parenthesis. Reordering
            // either string or the enum changes which kind a character maps to.
            var vInd = cOpenBraces.IndexOf(vChar);
            if (vInd >= 0)
            {
                Kind = (BraceKind)vInd;
                Form = BraceForm.Open;
                return;
            }
            vInd = cCloseBraces.IndexOf(vChar);
            if (vInd >= 0)
            {
                Kind = (BraceKind)vInd;
                Form = BraceForm.Close;
                return;
            }
            // The character has already been consumed when this is thrown.
            throw new ParseException(this, "{{InvalidBraceCharacter}}Unable to match character '{0}' as a valid brace character.", vChar);
        }

        public override string ToString()
        {
            // Form and Kind print back to back, for example "OpenParenthesis".
            return base.ToString() + string.Format("  Type: {0}{1}\r\n", Form, Kind);
        }
    }
}
