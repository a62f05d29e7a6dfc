using System;

namespace ZalreZo.Data.Tokenizing
{
    public class PreprocessorToken : Token
    {
        public enum CommandType
        {
            Define,
            Elif,
            Else,
            Endif,
            Error,
            If,
            IfDef,
            IfNDef,
            Include,
            Line,
            Pragma,
            Undef,
            Custom,
            BeginRegion,
            EndRegion
        }

        public CommandType Kind { get; set; }
        public string Command { get; set; }
        public PreprocessorToken MatchingToken { get; set; }
        public string Data { get; set; }

        /// <summary>
        /// The order must match the first twelve CommandType members, because Parse casts the array
        /// index straight to the enum; a new name here needs a member at the same position.
        /// </summary>
        private static readonly string[] cCommands = new[]
                                                         {
                                                             "define",
                                                             "elif",
                                                             "else",
                                                             "endif",
                                                             "error",
                                                             "if",
                                                             "ifdef",
                                                             "ifndef",
                                                             "include",
                                                             "line",
                                                             "pragma",
                                                             "undef"
                                                         };

        public PreprocessorToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber)
            : base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.PreprocessorStatement;

            MatchingToken = null;
        }

        public PreprocessorToken(Tokenizer aTokenizer, IPositionedItem aPosition)
            : this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber)
        {
        }

        public void Parse()
        {
            string lin;

            SimpleLexer lLexer = Tokenizer.Lexer;
            // The bookmark keeps the position of the '#', which becomes StartPosition once the
            // lines are consumed.
            SimpleLexer.LexerBookmark bookmark = lLexer.GetBookmark();

            lLexer.GetNextChar(); // skip #

            // Keeps consuming lines while the trimmed line ends in a backslash, so "#define A \"
            // and the line after it form one directive.
            do
            {
                lin = lLexer.GetRestOfLine().TrimEnd();
                lLexer.SkipToNextLine();
            }
            while (lin.EndsWith(@"\"));

            StartPosition = bookmark.TextPos;
            Length = lLexer.TextPos - StartPosition - 1;

            // A separate lexer over just the directive text reads the name and data while the
            // shared lexer stays past the directive.
            SimpleLexer lexer = new SimpleLexer(Tokenizer.GetText(StartPosition, Length));
            lexer.GetNextChar(); // skip #

            Command = lexer.ReadName();
            lexer.SkipWhiteSpace();

            //parse the command type
            int lCommandIndex = Array.IndexOf(cCommands, Command);
            // IndexOf is case-sensitive, so "ifdef" maps to IfDef while "IfDef" or any unknown
            // name falls to Custom.
            if (lCommandIndex >= 0)
                Kind = (CommandType) lCommandIndex;
            else
                Kind = CommandType.Custom;

            Data = lexer.GetRestOfLine().Trim();

            if (Kind == CommandType.Pragma)
            {
                if(Data.StartsWith("region"))
                {
                    Kind = CommandType.BeginRegion;
                    Data = Data.Substring(6).Trim();
                }
                if (Data.StartsWith("endregion"))
                {
                    Kind = CommandType.EndRegion;
                    Data = Data.Substring(9).Trim();
                }
            }
        }

        public override string ToString()
        {
            return
                base.ToString() +
                string.Format(
                    "  Command: {0}\r\n",
                    Kind);
        }
    }
}
