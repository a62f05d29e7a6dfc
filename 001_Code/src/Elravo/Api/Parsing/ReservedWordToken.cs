using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token that represent a reserved word.
    /// </summary>
    public class ReservedWordToken : Token, IBaseReservedWordToken
    {
        /// <summary>
        /// Enumeration of all reserved words of the Elravo API ContentQueryLanguage.
        /// </summary>
        public enum ReservedWords
        {
            // This is used in the lexer when no identifier matches any of the keywords
            _Unknown, 

            // Searching
            Select,
            Update,
            From,
            By,
            Sort,
            Asc,
            Desc,

            // Comparing
            And,
            Not,
            Null,
            Or,

            // Grouping
            Group,
            Any,

            // Writing
            Set,
            Where,
            Order,

            // Deleting
            Delete,

            // Creating
            Insert,
            Into,
            Values,

            // Basic types
            // NOTE: not supported, as all properties need to store a type object, and therefore would use too much memory
            // NOTE: also the performance loss through type parsing and searching would be too big, plus the partial parsing algorithm cannot handle them at the moment
            True,
            False,

            Limit,

            #region RuleEngine Keywords

            Self,
            Transform,

            #endregion RuleEngine Keywords

        }

        /// <summary>
        /// A reserved keyword.
        /// </summary>
        public ReservedWords Word { get; set; }

        private static readonly ListDictionary<string, ReservedWords> sReservedWords;

        /// <summary>
        /// Builds the lookup from the enum names in lowercase, so every enum member, _Unknown
        /// included, becomes a keyword.
        /// </summary>
        static ReservedWordToken()
        {
            sReservedWords = new ListDictionary<string, ReservedWords>();

            // GetNames and GetValues both return members in value order, so index i pairs each
            // name with its own value.
            var vNames = System.Enum.GetNames(typeof(ReservedWords));
            var vValues = System.Enum.GetValues(typeof(ReservedWords));

            for (int i = 0; i < vNames.Length; i++)
            {
                sReservedWords.Add(vNames[i].ToLowerInvariant(), (ReservedWords)vValues.GetValue(i));
            }

            // Parse uses a binary search over the keys, which only works on a sorted list. This
            // sort must stay after all keys are added.
            sReservedWords.Sort();
        }

        #region Ctors

        /// <summary>
        /// Word stays at its default, _Unknown, until Parse finds a match.
        /// </summary>
        public ReservedWordToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber) : base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.LanguageReservedWord;
        }

        public ReservedWordToken(Tokenizer aTokenizer, IPositionedItem aPosition) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber) { }

        #endregion CTors

        /// <summary>
        /// Check the given identifier if it's a valid reserved word.
        /// </summary>
        /// <param name="aText">Text of the identifier to match.</param>
        /// <returns>True if identifier was found as valid reserved word</returns>
        public bool Parse(string aText)
        {
            // The input is lowercased to match the lowercase keys, so "SELECT" and "select" both
            // match.
            var vRes = sReservedWords.KeyList.BinarySearch(aText.ToLowerInvariant());
            // Only a positive index counts as a match.
            if (vRes > 0)
            {
                Word = sReservedWords[vRes];
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            // {0:D} prints the numeric value, for example "Select (1)", because _Unknown takes 0.
            return base.ToString() + string.Format("  Token: {0} ({0:D})\r\n", Word);
        }
    }
}
