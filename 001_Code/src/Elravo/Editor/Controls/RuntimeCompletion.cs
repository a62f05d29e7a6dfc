/*
 * Tokenizes a small expression language for the editor's completion. ConOutTokenizer turns each
 * word the lexer hands it into a reserved-word token, a known-variable token, or a plain
 * identifier, in that order of preference. It also builds operator tokens that read the operator
 * text from the shared lexer. Reserved words come from the ReservedWords enum in lowercase, and
 * operators come from two index-aligned tables of spellings and kinds. Operator parsing advances
 * the lexer itself, so a token's StartPosition is taken before any character is consumed, and a
 * two-character spelling not in the table falls back to its first character alone.
 */
using System;
using System.Collections.Generic;
using Elravo.Api.Parsing;
using ZalreZo.CodeAutocompletion;
using ZalreZo.Data;
using ZenreLio.Scripting;
using Elravo.ModelFramework.Utils;

namespace Elravo.Editor.Controls
{
    /// <summary>
    /// Operator token whose Kind is chosen by matching text against cOperators; Parse advances the
    /// lexer past the matched characters.
    /// </summary>
    public class ConOutOperatorToken : Token, IBaseOperatorToken
    {
        public enum OperatorKind
        {
            Assign,
            Eq, Neq, Gt, Gte, Lt, Lte, And, Or, Not,
            Add, Subtract, Mult, Divide,
            AddAssign, SubtractAssign, MultAssign, DivideAssign,
            ShiftLeft, ShiftRight, ShiftLeftAssign, ShiftRightAssign
        }

        /// <summary>
        /// Spellings of the operators; position i here must match position i in cKinds, so both
        /// arrays must be edited together, e.g. "+=" sits at index 14 in both and maps to
        /// AddAssign.
        /// </summary>
        private readonly string[] cOperators = new string[]
                                                   {
                                                       "=", "==", "!=", ">", ">=", "<", "<=", "&&", "||", "!",
                                                       "+", "-", "*", "/",
                                                       "+=", "-=", "*=", "/=",
                                                       "<<", ">>", "<<=", ">>="
                                                   };

        private readonly OperatorKind[] cKinds = new OperatorKind[]
                                                     {
                                                         OperatorKind.Assign,
                                                         OperatorKind.Eq, OperatorKind.Neq, OperatorKind.Gt,
                                                         OperatorKind.Gte, OperatorKind.Lt, OperatorKind.Lte,
                                                         OperatorKind.And, OperatorKind.Or, OperatorKind.Not,
                                                         OperatorKind.Add, OperatorKind.Subtract, OperatorKind.Mult,
                                                         OperatorKind.Divide,
                                                         OperatorKind.AddAssign, OperatorKind.SubtractAssign,
                                                         OperatorKind.MultAssign, OperatorKind.DivideAssign,
                                                         OperatorKind.ShiftLeft, OperatorKind.ShiftRight,
                                                         OperatorKind.ShiftLeftAssign, OperatorKind.ShiftRightAssign
                                                     };

        public const OperatorKind LastRelOp = OperatorKind.Assign;

        /// <summary>
        /// True only for the two connectives &amp;&amp; and ||; Not is unary and is left out.
        /// </summary>
        public static bool IsBooleanOperator(OperatorKind aKind)
        {
            return aKind == OperatorKind.And || aKind == OperatorKind.Or;
        }

        /// <summary>
        /// Every kind except Not counts as binary, including Assign and the shift forms.
        /// </summary>
        public static bool IsBinaryOperator(OperatorKind aKind)
        {
            return aKind != OperatorKind.Not;
        }

        /// <summary>
        /// Returns true for the four arithmetic operators and their compound-assignment forms, e.g.
        /// Add and AddAssign; comparisons, &amp;&amp;, ||, Not and shifts return false.
        /// </summary>
        public static bool IsLogicalOperator(OperatorKind aKind)
        {
            return aKind == OperatorKind.Add
                || aKind == OperatorKind.AddAssign
                || aKind == OperatorKind.Subtract
                || aKind == OperatorKind.SubtractAssign
                || aKind == OperatorKind.Mult
                || aKind == OperatorKind.MultAssign
                || aKind == OperatorKind.Divide
                || aKind == OperatorKind.DivideAssign;
        }

        public OperatorKind Kind { get; set; }

        /// <summary>
        /// Marks the token as an operator before Parse has decided which one it is.
        /// </summary>
        public ConOutOperatorToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber)
            : base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.Operator;
        }

        /// <summary>
        /// Takes line and column from the positioned item; the tokenizer passes its lexer here.
        /// </summary>
        public ConOutOperatorToken(Tokenizer aTokenizer, IPositionedItem aPosition)
            : this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber)
        {
        }

        #region IBaseOperatorToken Members

        /// <summary>
        /// Looks aPrefix up as a whole spelling; on a hit it consumes one lexer character per
        /// spelling character, records Length and Kind, and returns true.
        /// </summary>
        public bool Parse(string aPrefix)
        {
            SimpleLexer Lexer = Tokenizer.Lexer;
            // Recorded before any GetNextChar call, so it points at the first operator character.
            StartPosition = Lexer.TextPos;
            int len = aPrefix.Length;

            int token = Array.IndexOf(cOperators, aPrefix);
            // A miss falls to the retry below, which only two-character prefixes get: "=>" misses
            // and is reparsed as "=" with Length 1, while an unknown three-character prefix simply
            // returns false.
            if (token >= 0)
            {
                // The first call plus len-1 loop calls consume exactly len characters, e.g. 3 for
                // ">>=".
                Lexer.GetNextChar();
                for (int i = 1; i < len; i++)
                {
                    Lexer.GetNextChar();
                }
                Length = len;
                Kind = cKinds[token];
                return true;
            }

            // if this is a two character token, return the first char and set the position to the next char.
            // This means that the next call to the parser will start WITH the second character and be parsed as one!
            return aPrefix.Length == 2 && Parse(aPrefix.Substring(0, 1));
        }

        #endregion

        public override string ToString()
        {
            return base.ToString() + string.Format("  OpCode: {0}\r\n", Kind);
        }
    }

    /// <summary>
    /// Token for the words of the ReservedWords enum, true and false, matched without regard to
    /// case.
    /// </summary>
    public class ConOutReservedWordToken : Token, IBaseReservedWordToken
    {
        public enum ReservedWords
        {
            _Unknown,
            True,
            False
        }

        /// <summary>
        /// Lowercase enum names mapped to their values, sorted once so Parse can binary-search the
        /// key list; shared by all instances.
        /// </summary>
        static private readonly ListDictionary<string, ReservedWords> sReservedWords;

        static ConOutReservedWordToken()
        {
            sReservedWords = new ListDictionary<string, ReservedWords>();

            // Every enum member, including _Unknown, is added under its lowercase name, e.g.
            // "true" for True.
            string[] lNames = Enum.GetNames(typeof (ReservedWords));
            Array lValues = Enum.GetValues(typeof (ReservedWords));

            for (int i = 0; i < lNames.Length; i++)
            {
                sReservedWords.Add(lNames[i].ToLowerInvariant(), (ReservedWords) lValues.GetValue(i));
            }
            // Sorting is required before any BinarySearch on KeyList; an unsorted list could make
            // lookups miss existing words.
            sReservedWords.Sort();
        }

        public ReservedWords Word { get; set; }

        public ConOutReservedWordToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber)
            : base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.LanguageReservedWord;
        }

        public ConOutReservedWordToken(Tokenizer aTokenizer, IPositionedItem aPosition)
            : this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber)
        {
        }

        #region IBaseReservedWordToken Members

        /// <summary>
        /// Lowercases aText before searching, so "TRUE" and "True" both match.
        /// </summary>
        public bool Parse(string aText)
        {
            int wordPos = sReservedWords.KeyList.BinarySearch(aText.ToLowerInvariant());
            // Only a position above zero is taken as a match; a negative BinarySearch result means
            // the word is absent, and false is returned with Word unchanged.
            if (wordPos > 0)
            {
                Word = sReservedWords[wordPos];
                return true;
            }
            return false;
        }

        #endregion

        public override string ToString()
        {
            return base.ToString() + string.Format("  Token: {0} ({0:D})\r\n", Word);
        }
    }

    /// <summary>
    /// Identifier token for words found in a per-instance list of known variable names.
    /// </summary>
    public class ConOutGlobalVariableToken : Token
    {
        /// <summary>
        /// Searched with BinarySearch, so entries must be lowercase and kept in sorted order; the
        /// constructor adds a single entry.
        /// </summary>
        private readonly List<string> mGlobalVariables = new List<string>();

        public ConOutGlobalVariableToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber)
            : base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.Identifier;
            mGlobalVariables.Add("something");
        }

        public ConOutGlobalVariableToken(Tokenizer aTokenizer, IPositionedItem aPosition)
            : this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber)
        {
        }

        /// <summary>
        /// The parsed variable name.
        /// </summary>
        public string Variable { get; set; }

        /// <summary>
        /// Matches regardless of case because the input is lowercased before searching, yet
        /// Variable keeps the original spelling.
        /// </summary>
        public bool Parse(string aText)
        {
            int index = mGlobalVariables.BinarySearch(aText.ToLowerInvariant());
            if (index >= 0)
            {
                Variable = aText;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Tokenizer for the expression language: "//" starts a line comment, and colour and GUID
    /// literal parsing are turned off.
    /// </summary>
    public class ConOutTokenizer : Tokenizer
    {
        protected override string LineComment
        {
            get { return "//"; }
        }

        public override bool ParseColors
        {
            get { return false; }
        }

        public override bool ParseGuids
        {
            get { return false; }
        }

        protected override IBaseReservedWordToken CreateReservedWordToken(SimpleLexer aLexer)
        {
            return new ConOutReservedWordToken(this, aLexer);
        }

        protected override IBaseOperatorToken CreateOperatorToken(SimpleLexer aLexer)
        {
            return new ConOutOperatorToken(this, aLexer);
        }

        /// <summary>
        /// Tries a word as a reserved word first, then as a known variable, and falls back to a
        /// plain identifier only when both return null, so a word in both lists becomes a
        /// reserved-word token.
        /// </summary>
        protected override Token CreateWordToken(string word, SimpleLexer aLexer, SimpleLexer.LexerBookmark bookmark)
        {
            Token token = null;
            token = CheckReservedWord(word, bookmark);
            if (token == null)
            {
                token = CheckGlobalVariableWord(word, aLexer, bookmark);
                if (token == null)
                {
                    token = CreateIdentifier(word, bookmark);
                }
            }
            return token;
        }

        /// <summary>
        /// Builds a candidate at the lexer's position; on a match the start is reset to the
        /// bookmark where the word began and the length to the word's length, otherwise null lets
        /// the caller fall through.
        /// </summary>
        protected Token CheckGlobalVariableWord(string aText, SimpleLexer aLexer, SimpleLexer.LexerBookmark aBookmark)
        {
            var lToken = new ConOutGlobalVariableToken(this, aLexer);
            Token lWord = lToken;
            if (lToken.Parse(aText))
            {
                lWord.StartPosition = aBookmark.TextPos;
                lWord.Length = aText.Length;
                return lWord;
            }
            return null;
        }
    }
}
