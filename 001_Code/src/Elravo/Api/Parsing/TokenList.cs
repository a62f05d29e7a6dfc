using System.Collections.Generic;

namespace Elravo.Api.Parsing
{
	/// <summary>
	/// Simple container for a list of (maybe a subsection) of tokens of a tokenizer.
	/// </summary>
	public class TokenList
	{
		#region Data Members

		/// <summary>
		/// The list of tokens. Use <see cref="Tokens"/> to access it.
		/// </summary>
		protected readonly List<Token> mTokens;

		#endregion
		#region Public properties

		/// <summary>
		/// The list of tokens.
		/// </summary>
		public List<Token> Tokens
		{
			get
			{
				return mTokens;
			}
		}

		#endregion
		#region Constructors / Destructors

		/// <summary>
		/// Creates a token list with no tokens.
		/// </summary>
		public TokenList()
		{
			mTokens = new List<Token>();
		}
        /// <summary>
		/// Creates a token list of the tokens of the given tokenizer in the given index range, followed by its last token.
		/// </summary>
		public TokenList(Tokenizer aTokenizer, int aStartIdx, int aEndIdx) : this()
		{
			mTokens.Clear();
			// An empty tokenizer leaves the list empty and ignores the range.
			if ( aTokenizer.Tokens.Count > 0 )
			{
                // Both bounds are inclusive: 2..4 adds three tokens before the last one, and an
                // end index on the last token adds it twice.
                for ( int i = aStartIdx; i <= aEndIdx; i++ )
				{
					this.Tokens.Add( aTokenizer.GetToken( i ) );
				}
				this.Tokens.Add( aTokenizer.GetToken( aTokenizer.Tokens.Count - 1 ) );
			}
		}
        /// <summary>
        /// Returns token by specified index.
        /// </summary>
        public Token GetToken(int aIndex)
        {
            // Out-of-range indices fall back to the last token; on an empty list that index is -1
            // and the indexer throws.
            if (aIndex >= Tokens.Count || aIndex < 0)
            {
                aIndex = Tokens.Count - 1;
            }

            return Tokens[aIndex];
        }

		#endregion
	}
}
