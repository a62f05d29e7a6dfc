using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token that represent an operator.
    /// </summary>
    public class OperatorToken : Token, IBaseOperatorToken
    {
        /// <summary>
        /// Last relational operator kind.
        /// </summary>
        public const OperatorKind LastRelOp = OperatorKind.FullWildCard;

        /// <summary>
        /// Enumeration of all possible operator kinds.
        /// </summary>
        public enum OperatorKind
        {
            #region comparer operators
            /// <summary> Equal operator. </summary>
            Eq,
            /// <summary> Not equal operator. </summary>
            Neq,
            /// <summary> Greater than operator. </summary>
            Gt,
            /// <summary> Greater than or equal operator. </summary>
            Gte,
            /// <summary> Lower than operator. </summary>
            Lt,
            /// <summary> Lower than or equal operator. </summary>
            Lte,
            /// <summary> Ends with operator. </summary>
            EndsWith,
            /// <summary> Starts with operator. </summary>
            StartsWith,
            /// <summary> Full wild card operator. </summary>
            FullWildCard,
            /// <summary> Feature wild card operator. </summary>
            FeatureWildCard,
            #endregion
            #region logical operators
            /// <summary> And operator. </summary>
            And,
            /// <summary> Or operator. </summary>
            Or,
            /// <summary> Not operator. </summary>
            Not,
            #endregion
            #region grammar operators
            /// <summary> Qualifier operator. </summary>
            Qualifier,
            /// <summary> SNQ separator operator. </summary>
            Separator,
            /// <summary> Dereference operator, '->' or ':' </summary>
            Dereference,

            #endregion
        }

        /// <summary>
        /// Parse sets this from cKinds, using the index of the matched string in cOperators.
        /// </summary>
        public OperatorKind Kind { get; set; }

        public OperatorToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber) : base(aTokenizer, aLineNumber,aColumnNumber)
        {
            Category = TokenCategory.Operator;
        }

        public OperatorToken(Tokenizer aTokenizer, IPositionedItem aPosition) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber) { }

        /// <summary>
        /// All operator strings, must be in the same order as <see cref="cKinds"/>.
        /// </summary>
        private readonly string[] cOperators = new string[] {
            "=",
            "==",
            "<>",
            "!=",
            ">",
            ">=",
            "<",
            "<=",
            "*=",
            "=*",
            "*",
            ".*",
            "&&",
            "||",
            "!",
            ".",
            ",",
            "->",
            ":"
                                                             };
        /// <summary>
        /// All operator kinds, must be in the same order as <see cref="cOperators"/>.
        /// </summary>
        private readonly OperatorKind[] cKinds = new OperatorKind[] {
            OperatorKind.Eq,
            OperatorKind.Eq,
            OperatorKind.Neq,
            OperatorKind.Neq,
            OperatorKind.Gt,
            OperatorKind.Gte,
            OperatorKind.Lt,
            OperatorKind.Lte,
            OperatorKind.EndsWith,
            OperatorKind.StartsWith,
            OperatorKind.FullWildCard,
            OperatorKind.FeatureWildCard,
            OperatorKind.And,
            OperatorKind.Or,
            OperatorKind.Not,
            OperatorKind.Qualifier,
            OperatorKind.Separator,
            OperatorKind.Dereference,
            OperatorKind.Dereference
                                                                       };

        /// <summary>
        /// Match the given prefix (1-2 characters) against the list of operator characters, and
        /// return true if a valid match is found.
        /// </summary>
        /// <param name="aPrefix">Prefix to parse (up to two characters for 2 letter operators).</param>
        /// <returns>True if a valid operator could be matched, else false.</returns>
        public bool Parse(string aPrefix)
        {
            var vLex = Tokenizer.Lexer;
            StartPosition = vLex.TextPos;

            var vLen = aPrefix.Length;
            // This is an exact match on the whole prefix. An empty prefix finds nothing and
            // returns false without consuming input.
            var vInd = ((System.Collections.IList)cOperators).IndexOf(aPrefix);
            if (vInd >= 0)
            {
                // Skip the first character
                vLex.GetNextChar(); 
                // Consumes exactly as many characters as were matched. The lexer must still be
                // positioned at the operator's first character.
                if (vLen == 2) 
                {
                    // Extract the second character
                    vLex.GetNextChar(); 
                }
                Length = vLen;
                // cOperators and cKinds are parallel arrays. Adding or removing an entry in one
                // without the other shifts every later kind. For example, "=*" is index 9, giving
                // StartsWith.
                Kind = cKinds[vInd];
                return true;
            }

            // If string length was 2, try again and only take the ONE first char
            return (aPrefix.Length == 2) && Parse(aPrefix.Substring(0, 1)); 
        }

        public override string ToString()
        {
            return base.ToString() + string.Format("  OpCode: {0}\r\n", Kind);
        }
    }
}
