using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ZalreZo;
using ZalreZo.Data;
using ZalreZo.Exceptions;
using ZalreZo.StaticUtils;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Simple tokenizer for parsing strings.
    /// </summary>
    public class Tokenizer : TokenList, IPositionedItem, ITextOffset
    {
        #region Protected extension

        /// <summary>
        /// List of chars we know as valid delimiters. Chars can be combined, so writing "->" means a delimiter
        /// token could return "-" or "->" or ">".
        /// </summary>
        protected virtual string DelimiterChars
        {
            get
            {
                // Every prefix and quote char handled in ParseText must stay in this list, because
                // those branches are only reached for delimiters. That covers the backtick, the
                // braces, '{', '$', '#' and both quotes. Letters, digits and '_' are absent, so
                // they run together into words and numbers.
                return "~!@%^&*()-+=|\\/{}[]:;\"'<>,.?^`#$";
            }
        }

        /// <summary>
        /// The chars used for starting a line comment
        /// </summary>
        protected virtual string LineComment
        {
            get
            {
                // Compared against the two-char prefix built in ParseText, so an override longer
                // than two chars never matches.
                return "--";
            }
        }

        /// <summary>
        /// The chars used for starting a block comment.
        /// </summary>
        protected virtual string BlockComment
        {
            get
            {
                return "/*";
            }
        }

        /// <summary>
        /// The chars we know as braces.
        /// </summary>
        protected virtual string BraceChars
        {
            get
            {
                // Only square and round brackets become BraceTokens and are matched in
                // ProcessBraces. '{' starts a guid while ParseGuids is true; otherwise it falls
                // through to the operator branch.
                return "[]()";
            }
        }

        /// <summary>
        /// The char used as opening backquote to quote non-standard word chars.
        /// </summary>
        protected virtual char Backtick
        {
            get
            {
                return '`';
            }
        }
        /// <summary>
        /// The char used as opening backquote to quote non-standard word chars.
        /// </summary>
        protected virtual char OpenGuid
        {
            get
            {
                return '{';
            }
        }

        /// <summary>
        /// The char used as closing backquote to quote non-standard word chars.
        /// </summary>
        protected virtual char CloseGuid
        {
            get
            {
                return '}';
            }
        }

        /// <summary>
        /// The char used as prefix for a technical name identifier.
        /// </summary>
        protected virtual char TechNamePrefix
        {
            get
            {
                return '$';
            }
        }

        /// <summary>
        /// The char used as prefix for a color.
        /// </summary>
        protected virtual char ColorPrefix
        {
            get
            {
                return '#';
            }
        }

        /// <summary>
        /// Returns <br/>
        /// The char used as opening and closing quote for strings.
        /// </summary>
        protected virtual char StringDelimiter
        {
            get
            {
                return '\'';
            }
        }

        /// <summary>
        /// Returns <br/>
        /// The char used as alternative opening and closing quote for strings.
        /// </summary>
        protected virtual char AlternateStringDelimiter
        {
            get
            {
                return '"';
            }
        }

        /// <summary>
        /// The char used to separate translations of a string and keys of dictionaries.
        /// </summary>
        protected virtual char Colon
        {
            get
            {
                return ':';
            }
        }

        /// <summary>
        /// The char used to separate translations of a string and keys of dictionaries.
        /// </summary>
        protected virtual char QuestionMark
        {
            get
            {
                return '?';
            }
        }
        #endregion
        #region Extension

        /// <summary>
        /// Returns <br/>
        /// The current line number.
        /// </summary>
        public int LineNumber
        {
            get
            {
                // The lexer's current line, not a token's. Only available after ParseText has
                // created the lexer.
                return Lexer.LineNumber;
            }
        }

        /// <summary>
        /// Returns <br/>
        /// The current column number.
        /// </summary>
        public int ColumnNumber
        {
            get
            {
                return Lexer.ColumnNumber;
            }
        }

        /// <summary>
        /// Returns <br/>
        /// Whether the tokenizer should recognize color tokens or not.
        /// </summary>
        public virtual bool ParseColors
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Returns <br/>
        /// Whether the tokenizer should recognize guid tokens or not.
        /// </summary>
        public virtual bool ParseGuids
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns <br/>
        /// The lexer of this tokenizer.
        /// </summary>
        public SimpleLexer Lexer
        {
            get
            {
                return mLexer;
            }
        }

        /// <summary>
        /// Returns <br/>
        /// The line table of the original text.
        /// </summary>
        private List<int> LineTable
        {
            get
            {
                return mLineTable;
            }
        }

        /// <summary>
        /// Returns <br/>
        /// The number of lines of the tokenized text.
        /// </summary>
        public int Lines
        {
            get
            {
                // The table holds a leading 0 plus one entry per line, hence the minus one.
                return mLineTable.Count - 1;
            }
        }

        /// <summary>
        /// Returns <br/>
        /// The start position of this tokenizer.
        /// </summary>
        public int StartPosition
        {
            get
            {
                // The lexer's current offset, which moves as tokenizing proceeds.
                return mLexer.TextPos;
            }
        }

        /// <summary>
        /// Returns <br/>
        /// Always zero because tokenizer does not have a length.
        /// </summary>
        public int Length
        {
            get
            {
                return 0;
            }
        }

        #endregion
        #region Data Members

        /// <summary>
        /// The lexer used for tokenizing.
        /// </summary>
        private SimpleLexer mLexer;

        /// <summary>
        /// The line table of the original text. The i-th entry references the global
        /// character index for line number i + 1.
        /// </summary>
        private readonly List<int> mLineTable;

        #endregion
        #region Constructor / Destructor

        /// <summary>
        /// Creates a new tokenizer.
        /// </summary>
        public Tokenizer(): base()
        {
            mLineTable = new List<int>();
        }

        #endregion
        #region Brace Handling

        /// <summary>
        /// Makes sure close and open braces match properly.
        /// </summary>
        private void ProcessBraces()
        {
            // Every closing brace must pair with the most recent unmatched opening brace of the
            // same kind, and matched pairs are linked both ways.
            Stack<BraceToken> brace_stack = new Stack<BraceToken>();
            foreach ( Token token in Tokens )
            {
                BraceToken brace = token as BraceToken;
                if ( brace != null )
                {
                    switch ( brace.Form )
                    {
                        case BraceToken.BraceForm.Open:
                            brace_stack.Push( brace );
                            break;
                        case BraceToken.BraceForm.Close:
                            if ( brace_stack.Count == 0 )
                            {
                                throw new ParseException( brace, "{{BraceUnderrun}}Brace underrun while searching for open brace for: '{0}'.", brace );
                            }

                            BraceToken matching = brace_stack.Pop();
                            if ( matching.Kind != brace.Kind )
                            {
                                // On a kind mismatch the message names the popped opening brace,
                                // while the error position is the closing one.
                                throw new ParseException( brace, "{{UnmatchingOpeningBrace}}Unmatching opening brace found for: '{0}'.", matching );
                            }
                            else
                            {
                                matching.MatchingBrace = brace;
                                brace.MatchingBrace = matching;
                            }
                            break;
                    }
                }
            }

            // Leftover opening braces mean unclosed input. The kind of the innermost one is
            // reported, positioned at the tokenizer.
            if ( brace_stack.Count > 0 )
            {
                throw new ParseException( this, "{{MoreOpeningThanClosingBraces}}There are more opening than closing braces (Type: {0}).", brace_stack.Peek().Kind );
            }
        }

        #endregion
        #region Parsing Atoms

        /// <summary>
        /// Returns a sequence of chars starting at the current position until a delimiter is hit.
        /// The delimiter is not returned.
        /// </summary>
        private string ReadUntilDelimiter()
        {
            // Whitespace and delimiters end the run, and the char that stopped it is pushed back
            // so the next read sees it. An immediate delimiter gives an empty string.
            StringBuilder result = new StringBuilder();
            char next_char;
            while ( mLexer.NextChar( out next_char ) )
            {
                // stop condition
                if ( ( char.IsWhiteSpace( next_char ) || IsDelimiter( next_char ) ) ) break;

                result.Append( next_char );
            }

            // Once the lexer has reached its end and handed back 0x1A, nothing is pushed back, so
            // the end state is not undone.
            if ( !( mLexer.EndReached() && next_char == (char)0x1A ) )
            {
                mLexer.PushBack( next_char );
            }

            return result.ToString();
        }

        /// <summary>
        /// Gets a number. Only integer or decimal are implemented.
        /// </summary>
        private Token ParseNumberToken()
        {
            StringBuilder result = new StringBuilder();
            bool has_decimal = false;
            // The bookmark is taken before the first char, so the token span includes a leading
            // sign and, through the later suffix read, any type suffix.
            SimpleLexer.LexerBookmark bookmark = mLexer.GetBookmark();

            // The hex test runs before a sign is read, so only literals beginning with "0x" or
            // "0X" reach ParseHexNumber.
            char current = mLexer.GetNextChar();
            // check for hex
            if ( current == '0' && ( mLexer.PeekChar() == 'x' || mLexer.PeekChar() == 'X' ) )
            {
                mLexer.GetNextChar();	// consume x
                return ParseHexNumber( bookmark );
            }

            // check for digit
            if ( current == '+' || current == '-' )
            {
                result.Append( current );
                current = mLexer.GetNextChar();
            }


            while ( char.IsDigit( current ) )
            {
                result.Append( current );
                current = mLexer.GetNextChar();
            }

            // A decimal point is what makes the result a FloatNumberToken; without one the text
            // takes the integer path.
            if ( current == '.' )
            {
                has_decimal = true;
                result.Append( current );
                current = mLexer.GetNextChar();
                while ( char.IsDigit( current ) )
                {
                    result.Append( current );
                    current = mLexer.GetNextChar();
                }
            }

            if ( current == 'E' || current == 'e' )
            {
                // An exponent is accepted only after a decimal point: "1.5e3" gives 1500, while
                // "1e3" throws.
                if ( has_decimal == false )
                {
                    throw new ParseException( this, "{{Number.IllegalIntegerTypeSpecifier}}Illegal number type specifier for integer number." );
                }

                //Fix Exponents
                result.Append( current );
                current = mLexer.GetNextChar();
                // check for digit
                if ( current == '+' || current == '-' )
                {
                    result.Append( current );
                    current = mLexer.GetNextChar();
                }

                while ( char.IsDigit( current ) )
                {
                    result.Append( current );
                    current = mLexer.GetNextChar();
                }

                //End Fix Exponents
            }

            // The char that ended the number is pushed back, then chars up to the next delimiter
            // are read as a type suffix. For example, "2.5f" gives 2.5 with suffix "f". The suffix
            // is consumed for both kinds, but only the float token keeps it.
            mLexer.PushBack( current );

            string type_specifier = ReadUntilDelimiter();

            if ( has_decimal == true )
            {
                double value;
                try
                {
                    value = Convert.ToDouble( result.ToString(), CultureInfo.InvariantCulture );
                }
                catch ( OverflowException )
                {
                    // A caught overflow is clamped to double.MaxValue or MinValue depending on a
                    // minus anywhere in the text, which includes an exponent's sign.
                    value = result.ToString().Contains( "-" ) ? double.MinValue : double.MaxValue;
                }

                FloatNumberToken number = new FloatNumberToken( this, bookmark )
                {
                    Length = mLexer.TextPos - bookmark.TextPos,
                    StartPosition = bookmark.TextPos,
                    NumberValue = value,
                    TypeSpecifier = type_specifier
                };

                return number;
            }
            else
            {
                decimal value;
                try
                {
                    value = Convert.ToDecimal( result.ToString(), CultureInfo.InvariantCulture );
                }
                catch ( OverflowException )
                {
                    // Integers beyond decimal range (about 7.9e28) are clamped to
                    // decimal.MaxValue, or to decimal.MinValue when the text holds a minus sign.
                    value = result.ToString().Contains( "-" ) ? decimal.MinValue : decimal.MaxValue;
                }

                IntegerNumberToken number = new IntegerNumberToken( this, bookmark )
                {
                    Length = mLexer.TextPos - bookmark.TextPos,
                    StartPosition = bookmark.TextPos,
                    NumberValue = value
                };

                return number;
            }
        }

        /// <summary>
        /// Gets a number that starts off with 0x, in hexadecimal format.
        /// </summary>
        private Token ParseHexNumber( SimpleLexer.LexerBookmark aBookmark )
        {
            StringBuilder padding = new StringBuilder();
            char current = mLexer.GetNextChar();

            // Allow values 0-9, A-F, and a-f only
            while ( "0123456789abcdefABCDEF".IndexOf( current ) >= 0 )
            {
                padding.Append( current );
                current = mLexer.GetNextChar();
            }

            mLexer.PushBack( current );

            // "0x" followed by no hex digit is an error.
            if ( padding.Length < 1 )
            {
                throw new ParseException( this, "{{Number.IllegalHexNumber}}Illegal hexadecimal number. At least one hex-digit is required." );
            }

            // Digits are parsed as an unsigned 64-bit value, so "0xFF" gives 255. A value above
            // ulong.MaxValue makes UInt64.Parse throw OverflowException rather than being clamped.
            IntegerNumberToken result = new IntegerNumberToken( this, aBookmark )
            {
                Length = mLexer.TextPos - aBookmark.TextPos + 1,
                StartPosition = aBookmark.TextPos,
                NumberValue = (decimal)UInt64.Parse( padding.ToString(), NumberStyles.HexNumber )
            };

            return result;
        }

        /// <summary>
        /// Parses a block of nested braces or comments.
        /// </summary>
        private Token ParseBraceToken()
        {
            BraceToken token = new BraceToken( this, mLexer );
            token.Parse();

            return token;
        }

        /// <summary>
        /// Derived tokenizers override this to supply their own reserved word token. The result
        /// must also be a Token, since CheckReservedWord casts it.
        /// </summary>
        protected virtual IBaseReservedWordToken CreateReservedWordToken( SimpleLexer aLexer )
        {
            return new ReservedWordToken( this, aLexer );
        }
        /// <summary>
        /// Checks whether the given text is a reserved word and returns the token (or <see langword="null"/>).
        /// </summary>
        protected Token CheckReservedWord( string aText, SimpleLexer.LexerBookmark aBookmark )
        {
            // A new candidate is created per word. When Parse rejects the text, null is returned
            // and CreateWordToken falls back to an identifier.
            var token = CreateReservedWordToken( mLexer );

            var obj = (Token)token;
            if ( token.Parse( aText ) )
            {
                obj.StartPosition = aBookmark.TextPos;
                obj.Length = aText.Length;

                return obj;
            }
            return null;
        }
        /// <summary>
        /// Creates an identifier token for the given text.
        /// </summary>
        protected Token CreateIdentifier( string aText, SimpleLexer.LexerBookmark aBookmark )
        {
            return new IdentifierToken( this, aBookmark, aText ) { StartPosition = aBookmark.TextPos, Length = aText.Length };
        }

        /// <summary>
        /// Parses text as a comment token.
        /// </summary>
        private Token CheckComment( string aPrefix )
        {
            // Returns null when aPrefix is neither comment marker, letting the caller try an
            // operator next.
            CommentToken token = null;

            if ( aPrefix == LineComment )
            {
                token = new CommentToken( this, mLexer );
                token.ParseLineComment();
            }

            if ( aPrefix == BlockComment )
            {
                token = new CommentToken( this, mLexer );
                token.ParseBlockComment();
            }

            return token;
        }

        /// <summary>
        /// The result must also be a Token, since CheckOperator casts it.
        /// </summary>
        protected virtual IBaseOperatorToken CreateOperatorToken( SimpleLexer aLexer )
        {
            return new OperatorToken( this, aLexer );
        }

        /// <summary>
        /// Parses text as an operator token.
        /// </summary>
        private Token CheckOperator( string aPrefix )
        {
            // Null tells the caller to fall back to a DelimiterToken.
            var result = CreateOperatorToken( mLexer );
            if ( result.Parse( aPrefix ) == false )
            {
                return null;
            }

            return (Token)result;
        }

        /// <summary>
        /// Parses text as a literal string token.
        /// </summary>
        private string ReadLiteralString( char aDelimiter, bool aForHighlightOnly = false )
        {
            // Single-quoted strings escape a quote by doubling it ('it''s' gives it's) and treat a
            // backslash as a plain char. Double-quoted strings use the backslash escapes \" \\ \r
            // \n \t, and any other escape throws.
            StringBuilder result = new StringBuilder( 40 );
            char chr;

            // The position is captured at the start so an unterminated string is reported where it
            // began, not at the end of the text.
            int row = LineNumber;
            int col = ColumnNumber;

            // quoted string
            if ( aDelimiter == StringDelimiter )
            {
                while ( mLexer.NextChar( out chr ) )
                {
                    if ( chr == aDelimiter )
                    {
                        if ( mLexer.PeekChar() == aDelimiter )
                        {
                            result.Append( chr );
                            mLexer.GetNextChar();
                        }
                        else
                        {
                            return result.ToString();
                        }
                    }
                    else
                    {
                        result.Append( chr );
                    }
                }
            }
            // alternative quote
            else if ( aDelimiter == AlternateStringDelimiter )
            {
                while ( mLexer.NextChar( out chr ) )
                {
                    if ( chr == AlternateStringDelimiter )
                    {
                        return result.ToString();
                    }
                    if ( chr == '\\' )
                    {
                        // check for escape sequences
                        char next = mLexer.PeekChar();
                        // At the end of text the peek returns 0x1A, which raises no escape error.
                        // The loop then ends and the unterminated-string case below applies.
                        if ( next == AlternateStringDelimiter )
                        {
                            result.Append( AlternateStringDelimiter );
                        }
                        else if ( next == '\\' )
                        {
                            result.Append( "\\" );
                        }
                        else if ( next == 'r' )
                        {
                            result.Append( "\r" );
                        }
                        else if ( next == 'n' )
                        {
                            result.Append( "\n" );
                        }
                        else if ( next == 't' )
                        {
                            result.Append( "\t" );
                        }
                        else if ( next != (char)0x1A )
                        {
                            throw new ParseException( mLexer.LineNumber, mLexer.ColumnNumber, "{{UnexpectedStringEscapeChar}}Unexpected escape character '{0}' found while reading a literal string.", next );
                        }

                        // Consumes the char after the backslash.
                        mLexer.GetNextChar();
                    }
                    else
                    {
                        result.Append( chr );
                    }
                }
            }

            // In highlight mode an unterminated string returns what was read instead of throwing.
            if ( aForHighlightOnly )
            {
                return result.ToString();
            }
            throw new ParseException( row, col, "{{UnexpectedStringEof}}Unexpected EOF (end of file) while reading a literal string." );
        }

        /// <summary>
        /// Is this char a delimiter?
        /// </summary>
        private bool IsDelimiter( char aChar )
        {
            return DelimiterChars.IndexOf( aChar ) >= 0;
        }

        #endregion
        #region Read the given Text

        /// <summary>
        /// Reads the text using the internal lexer.<br/>
        /// By setting <paramref name="aForHighlightOnly"/> to <see langword="true"/> syntax errors are ignored.
        /// </summary>
        public void ParseText( string aText, bool aForHighlightOnly = false )
        {
            // Line breaks are normalized to "\n" before both the line table and the lexer are
            // built. This keeps table offsets in step with lexer positions, with each break
            // counting as one char.
            string normalized_text = StringUtils.NormalizeNewLines( aText, "\n" );

            string[] lines = StringUtils.SplitAndTrim( normalized_text, "\n", TrimmingType.EntryWithSpace );
            mLineTable.Clear();
            mLineTable.Add( 0 );

            int pos = 0;
            foreach ( string line in lines )
            {
                // Each line advances by its length plus one for its "\n". "ab\ncde" gives the
                // table [0, 3, 7], where the last entry is one past the final line.
                pos += line.Length + 1;
                mLineTable.Add( pos );
            }

            // A fresh lexer and an emptied token list mean each call starts over on the new text.
            mLexer = new SimpleLexer( normalized_text );
            mTokens.Clear();

            char next_char;
            while ( mLexer.NextChar( out next_char ) )
            {
                if ( char.IsWhiteSpace( next_char ) ) continue;

                if ( IsDelimiter( next_char ) )
                {
                    var bookmark = mLexer.GetBookmark();
                    // The bookmark is taken after the delimiter was read, so the column is moved
                    // back onto it while TextPos stays one past it. That is why the tokens below
                    // use bookmark.TextPos - 1 as start and add 1 to the length. For a guid at
                    // offset 10 ending before offset 48, the start is 10 and the length is 38.
                    bookmark.ColumnNumber--;

                    // A sign directly followed by a digit is always read as part of a number, even
                    // after an operand. So "a-5" gives the identifier a and the number -5, with no
                    // minus token between them. A sign followed by a space stays an operator.
                    if ( next_char == '+' || next_char == '-' )
                    {
                        if ( char.IsDigit( mLexer.PeekChar() ) )
                        {
                            // The sign is pushed back so ParseNumberToken includes it in the value
                            // and in the token's start position.
                            mLexer.PushBack( next_char );
                            mTokens.Add( ParseNumberToken() );
                            continue;
                        }
                    }
                    if ( next_char == Backtick )
                    {
                        string ident_text = mLexer.ReadDelimitedString( Backtick );
                        var identifier_token = new IdentifierToken( this, mLexer, ident_text )
                        {
                            StartPosition = bookmark.TextPos - 1,
                            Length = mLexer.TextPos - bookmark.TextPos + 1,
                            // Disable keyword on guard ( because of, for example, '`and`.DisplayName' ).
                            Forced = true,
                        };

                        mTokens.Add( identifier_token );
                    }
                    else if ( next_char == OpenGuid && ParseGuids == true )
                    {
                        // guid token
                        string literal = mLexer.ReadDelimitedString( CloseGuid );

                        // validate the guid
                        try
                        {
                            // make a guid
                            Guid id = new Guid( literal );
                            ReferenceToken guid_token = new ReferenceToken( this, mLexer, id )
                            {
                                StartPosition = bookmark.TextPos - 1,
                                Length = mLexer.TextPos - bookmark.TextPos + 1
                            };

                            mTokens.Add( guid_token );
                        }
                        catch
                        {
                            // Any failure while building the guid, including a malformed literal,
                            // is reported as InvalidGuid at the opening brace.
                            throw new ParseException( bookmark, "{{InvalidGuid}}Invalid guid found: {0}.", literal );
                        }
                    }
                    else if ( next_char == TechNamePrefix )
                    {
                        // technical name token
                        string literal = ReadUntilDelimiter().Trim();

                        // create the technical name token
                        ReferenceToken tech_name_token = new ReferenceToken( this, mLexer, literal )
                        {
                            StartPosition = bookmark.TextPos - 1,
                            Length = mLexer.TextPos - bookmark.TextPos + 1
                        };

                        // The tech name ends at the first whitespace or delimiter, so "$a.b"
                        // yields "a" followed by a '.' token. A lone "$" yields an empty name.
                        mTokens.Add( tech_name_token );
                    }
                    else if ( next_char == ColorPrefix && ParseColors == true )
                    {
                        // color token
                        string literal = ReadUntilDelimiter().Trim();

                        // create the color token
                        ColorToken color_token = new ColorToken( this, mLexer )
                        {
                            StartPosition = bookmark.TextPos - 1,
                            Length = mLexer.TextPos - bookmark.TextPos + 1
                        };

                        // try to identifiy color
                        if ( color_token.Parse( literal ) == false )
                        {
                            // Color names are checked even when aForHighlightOnly is set, so an
                            // unknown color always throws.
                            throw new ParseException( color_token, "{{Color.UnknownColorName}}'{0}' is not a known color.", literal );
                        }

                        mTokens.Add( color_token );
                    }
                    else if ( next_char == StringDelimiter || next_char == AlternateStringDelimiter )
                    {
                        // string token
                        string literal = ReadLiteralString( next_char, aForHighlightOnly );

                        // translation token?
                        string lcid = null;
                        // A colon right after the closing quote makes the string a translation.
                        // The specifier runs to the next delimiter or whitespace and needs at
                        // least two chars, so 'Hallo':de is accepted and 'Hallo':d throws.
                        if ( mLexer.PeekChar() == ':' )
                        {
                            // consume and read specifier
                            mLexer.GetNextChar();

                            lcid = ReadUntilDelimiter();
                            if ( lcid == null || lcid.Length < 2 )
                            {
                                throw new ParseException( this, "{{InvalidLanguageSpecifier}}Invalid language specifier found for string." );
                            }
                        }

                        // create a string token
                        LiteralStringToken string_token = new LiteralStringToken( this, mLexer, literal, lcid )
                        {
                            StartPosition = bookmark.TextPos - 1,
                            Length = mLexer.TextPos - bookmark.TextPos + 1
                        };

                        mTokens.Add( string_token );
                    }
                    else if ( BraceChars.IndexOf( next_char ) >= 0 )
                    {
                        // The brace is pushed back so BraceToken.Parse starts on it.
                        mLexer.PushBack( next_char );
                        mTokens.Add( ParseBraceToken() );
                    }
                    else
                    {
                        // operator token (or comment)
                        char next = mLexer.PeekChar();
                        // The prefix holds at most two chars, so comment markers are compared
                        // against two chars at most. The first char is pushed back so the token
                        // parsers start reading at it.
                        string prefix = string.Empty + next_char;
                        if ( IsDelimiter( next ) )
                        {
                            prefix += next;
                        }

                        mLexer.PushBack( next_char );
                        Token token = this.CheckComment( prefix ) ?? this.CheckOperator( prefix ) ?? new DelimiterToken( this, mLexer );
                        OperatorToken operator_token = token as OperatorToken;
                        // Comments are dropped from the token list unless aForHighlightOnly is
                        // set, in which case they are kept.
                        if ( !( token is CommentToken ) )
                        {
                            if ( operator_token != null )
                            {
                                // The symbolic And, Or and Not operators are replaced by
                                // ReservedWordTokens with the same start and length. As a result
                                // the token list never holds an OperatorToken of these three
                                // kinds.
                                if ( operator_token.Kind == OperatorToken.OperatorKind.And )
                                {
                                    // DE21147
                                    ReservedWordToken word_token = new ReservedWordToken( this, operator_token )
                                    {
                                        StartPosition = operator_token.StartPosition,
                                        Length = operator_token.Length,
                                        Word = ReservedWordToken.ReservedWords.And
                                    };
                                    token = word_token;
                                }
                                if ( operator_token.Kind == OperatorToken.OperatorKind.Or )
                                {
                                    // DE21147
                                    ReservedWordToken word_token = new ReservedWordToken( this, operator_token )
                                    {
                                        StartPosition = operator_token.StartPosition,
                                        Length = operator_token.Length,
                                        Word = ReservedWordToken.ReservedWords.Or
                                    };
                                    token = word_token;
                                }
                                if ( operator_token.Kind == OperatorToken.OperatorKind.Not )
                                {
                                    // DE21147
                                    ReservedWordToken word_token = new ReservedWordToken( this, operator_token )
                                    {
                                        StartPosition = operator_token.StartPosition,
                                        Length = operator_token.Length,
                                        Word = ReservedWordToken.ReservedWords.Not
                                    };
                                    token = word_token;
                                }
                            }
                            mTokens.Add( token );
                        }
                        else if ( aForHighlightOnly )
                        {
                            mTokens.Add( token );
                        }
                    }
                }
                else if ( char.IsDigit( next_char ) )
                {
                    // number token
                    mLexer.PushBack( next_char );
                    // ParseNumberToken reads the first digit itself, which its "0x" check needs.
                    mTokens.Add( ParseNumberToken() );
                }
                else
                {
                    // get the current bookmark
                    mLexer.PushBack( next_char );
                    // The char was pushed back first so the bookmark points at the word's first
                    // char. It is then read again and put in front of the rest of the word.
                    var bookmark = mLexer.GetBookmark();
                    mLexer.GetNextChar();

                    // could be reserved word, otherwise is identifier
                    string word = next_char + ReadUntilDelimiter();
                    Token word_token = this.CreateWordToken( word, mLexer, bookmark );
                    mTokens.Add( word_token );
                }
            }

            // Brace matching is skipped in highlight mode so that text with unbalanced braces
            // still tokenizes. The end marker appended after this is added in both modes.
            if ( !aForHighlightOnly )
            {
                // check braces
                ProcessBraces();
            }

            // append eof token
            mTokens.Add( new DelimiterToken( this, mLexer ) );
        }

        /// <summary>
        /// A reserved word wins over an identifier; derived tokenizers can change the choice.
        /// </summary>
        protected virtual Token CreateWordToken( string word, SimpleLexer aLexer, SimpleLexer.LexerBookmark bookmark )
        {
            return CheckReservedWord( word, bookmark ) ??
                CreateIdentifier( word, bookmark );
        }
        #endregion
        #region Utility Functions

        /// <summary>
        /// Returns the line number for a given character index.
        /// </summary>
        public int PosToLine( int aPosition )
        {
            if ( aPosition < 0 ) return 0;
            if ( aPosition > this.mLineTable[mLineTable.Count-1] ) return mLineTable.Count - 1;

            int result = mLineTable.BinarySearch( aPosition );
            if ( result >= 0 ) return result;

            return ~result - 1;
        }

        /// <summary>
        /// Returns the same text as normal string.Substring but this one is bounds checking.
        /// </summary>
        public string GetText( int aStartPos, int aLength )
        {
            return Lexer.GetText( aStartPos, aLength );
        }

        /// <summary>
        /// Gets a single line by its index, with no changed indention.
        /// </summary>
        public string GetLine( int aLineNumber )
        {
            try
            {
                // aLineNumber must be in 0..Lines-1, since the next entry is read. The length
                // includes the line's "\n" when there is one.
                int length = mLineTable[aLineNumber + 1] - mLineTable[aLineNumber];
                return Lexer.GetText( mLineTable[aLineNumber], length );
            }
            catch ( Exception )
            {
                throw;
            }
        }

        /// <summary>
        /// Gets a single line by its index, with the indention changed by <paramref name="aIndentionDelta"/> (4 spaces per tab).
        /// </summary>
        public string GetLine( int aLineNumber, int aIndentionDelta )
        {
            return GetLine( aLineNumber, aIndentionDelta, 4 );
        }

        /// <summary>
        /// Gets a single line by its index, with up to aIndentionDelta more indention or
        /// aIndentionDelta less indention (<paramref name="aSpacesPerTab"/> spaces per new indention unit).<br/>
        /// <br/>
        /// Hint: Each tab adds the given amount of spaces up to a multiple of <paramref name="aSpacesPerTab"/>, so giving different
        /// spaces per tab may result in different results (esp. for <paramref name="aIndentionDelta"/> &lt; 0!)
        /// (default: <paramref name="aSpacesPerTab"/> = 4).<br/>
        /// <example>If <paramref name="aSpacesPerTab"/> = 4, then a tab is the same as 1-4 spaces, 5-8 spaces, ...</example>
        /// </summary>
        /// <param name="aLineNumber">The line number whose text should be returned.</param>
        /// <param name="aIndentionDelta">The delta of the indention (positive adds indention, negative removes indention).</param>
        /// <param name="aSpacesPerTab">The spaces per indention unit (e.g. tab with Tabwidth = 4).</param>
        /// <returns>The text of the given line with <paramref name="aIndentionDelta"/> more (or less) indention.</returns>
        public string GetLine( int aLineNumber, int aIndentionDelta, int aSpacesPerTab )
        {
            // TrimEnd drops the "\n" and trailing blanks before the indentation is changed, so a
            // blank line ends up empty.
            string line = ( GetLine( aLineNumber ) ?? string.Empty ).TrimEnd();
            // add indention
            if ( aIndentionDelta > 0 )
            {
                // Added indentation is always spaces, aIndentionDelta * aSpacesPerTab of them.
                line = StringUtils.FillString( ' ', aIndentionDelta * aSpacesPerTab ) + line;
            }

            // remove unnecessary indention
            if ( aIndentionDelta < 0 )
            {
                // Removal walks the leading blanks until their width equals aIndentionDelta units.
                // It stops at the first other char, so text is never cut and a less indented line
                // only loses its leading blanks.
                aIndentionDelta = -aIndentionDelta;
                int i;
                int totalIdentionSpaces = 0;
                for ( i = 0; i < line.Length; i++ )
                {
                    char c = line[i];

                    switch ( c )
                    {
                        case '\t':
                            // A tab advances to the next multiple of aSpacesPerTab: with 4, a
                            // width of 5 or 4 becomes 8. Spaces count one by one and tabs land on
                            // multiples, so the width cannot jump past the target, which is itself
                            // a multiple.
                            totalIdentionSpaces = ( totalIdentionSpaces + aSpacesPerTab ) / aSpacesPerTab * aSpacesPerTab;
                            if ( totalIdentionSpaces == aIndentionDelta * aSpacesPerTab )
                            {
                                line = line.Substring( i + 1 );
                                return line;
                            }
                            break;
                        case ' ':
                            totalIdentionSpaces ++;
                            if ( totalIdentionSpaces == aIndentionDelta * aSpacesPerTab )
                            {
                                line = line.Substring( i + 1 );
                                return line;
                            }
                            break;
                        default:
                            line = line.Substring( i );
                            return line;
                    }
                }
            }

            return line;
        }

        /// <summary>
        /// Returns all tokens that begin or end with the same line as the given one.
        /// </summary>
        public List<Token> GetTokensForLine( int aLineNumber )
        {
            List<Token> result = new List<Token>();
            // Here start holds the offset where the next line begins, and end holds the offset
            // where aLineNumber begins. A token is taken when it starts inside the line, ends
            // inside it, or covers it entirely.
            int start = LineTable[aLineNumber + 1];
            int end = LineTable[aLineNumber];

            foreach ( Token token in this.Tokens )
            {
                // token starts with the line
                int start_token = token.StartPosition;
                int end_token = token.StartPosition + token.Length;
                if ( ( start_token >= end && start_token < start )
                    || ( end_token >= end && end_token < start )
                    || ( start_token < end && end_token >= start ) )
                {
                    result.Add( token );
                }

                // Tokens are stored in text order, so the scan stops at the first token starting
                // on a later line.
                if ( start_token >= start )
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first token index that is part of the given line.
        /// </summary>
        public int GetEntryTokenIndex( int aLineNumber )
        {
            // Same test as GetTokensForLine with start and end in their natural order. Returns -1
            // when no token touches the line.
            int start = LineTable[aLineNumber];
            int end = LineTable[aLineNumber + 1];

            for ( int i = 0; i < Tokens.Count; i++ )
            {
                Token token = Tokens[i];
                // token starts with the line
                int start_token = token.StartPosition;
                int end_token = token.StartPosition + token.Length;
                if ( ( start_token >= start && start_token < end )
                    || ( end_token >= start && end_token < end )
                    || ( start_token < start && end_token >= end ) )
                {
                    return i;
                }

                if ( start_token >= end )
                {
                    break;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns all lines with all existing indentations that belong to the given tokens.<br/>
        /// </summary>
        public string GetLinesInTokenRange( Token aStartToken, Token aEndToken )
        {
            return GetLinesInTokenRange( aStartToken, aEndToken, 0, 4 );
        }

        /// <summary>
        /// Returns all lines with all indentations that should be changed by the given delta that belong to
        /// the given tokens.<br/>
        /// </summary>
        /// <example>
        /// Text []:</br>
        /// Line 1:  "    Hello"</br>
        /// Line 2:  "        World"</br>
        /// Line 3:  "Hallo"</br>
        /// </br>
        /// GetLinesInTokenRange(GetToken(0), GetToken(1), -1, 4) returns:</br>
        /// "Hello"</br>
        /// "    World"</br>
        /// 
        /// In order to prevent unexpected behavior, blank lines should be at least
        /// as intended as the level above!
        /// </example>
        public string GetLinesInTokenRange( Token aStartToken, Token aEndToken, int aIndentionDelta )
        {
            return GetLinesInTokenRange( aStartToken, aEndToken, aIndentionDelta, 4 );
        }

        /// <summary>
        /// Returns all lines with all indentations that should be changed by the given delta that belong to
        /// the given tokens (<paramref name="aSpacesPerTab"/> spaces per new indention unit).<br/>
        /// <br/>
        /// Hint: Each tab adds the given amount of spaces up to a multiple of <paramref name="aSpacesPerTab"/>, so giving different
        /// spaces per tab may result in different results (esp. for <paramref name="aIndentionDelta"/> &lt; 0!)
        /// </summary>
        /// <example>
        /// Text []:</br>
        /// Line 1:  "    Hello"</br>
        /// Line 2:  "        World"</br>
        /// Line 3:  "Hallo"</br>
        /// </br>
        /// GetLinesInTokenRange(GetToken(0), GetToken(1), -1, 4) returns:</br>
        /// "Hello"</br>
        /// "    World"</br>
        /// 
        /// In order to prevent unexpected behavior, blank lines should be at least
        /// as indented as the level above!
        /// </example>
        public string GetLinesInTokenRange( Token aStartToken, Token aEndToken, int aIndentionDelta, int aSpacesPerTab )
        {
            // A null start or end means the first or last token. The last one is the end marker
            // appended by ParseText.
            if ( aStartToken == null )
            {
                aStartToken = Tokens[0];
            }
            if ( aEndToken == null )
            {
                aEndToken = Tokens[Tokens.Count - 1];
            }

            // Tokens given in reverse order are swapped so the line range runs forward.
            if ( aStartToken.StartPosition > aEndToken.StartPosition )
            {
                Token tmp = aStartToken;
                aStartToken = aEndToken;
                aEndToken = tmp;
            }

            int start = PosToLine( aStartToken.StartPosition );
            // The end line comes from where the end token ends, so a token spanning several lines
            // brings all of them.
            int end = PosToLine( aEndToken.StartPosition + aEndToken.Length );
            // Capacity assumes about 30 chars per line.
            StringBuilder result = new StringBuilder( ( end - start + 1 ) * 30 );
            for ( int i = start; i <= end; i++ )
            {
                result.AppendLine( GetLine( i, aIndentionDelta, aSpacesPerTab ) );
            }

            // AppendLine uses the platform newline, so the result is normalized back to "\n" and
            // ends with a trailing "\n".
            return StringUtils.NormalizeNewLines( result.ToString(), "\n" );
        }

        /// <summary>
        /// Rebuilds the text from parsed tokens (ignoring whitespaces).
        /// </summary>
        public string Dump()
        {
            StringBuilder result = new StringBuilder();
            foreach ( Token token in Tokens )
            {
                // Each token contributes its ToString text, with nothing inserted between tokens.
                result.Append( token + "" );
            }

            return result.ToString();
        }

        #endregion
    }
}
