namespace Elravo.Api.Parsing
{
	/// <summary>
	/// Collection of often used Token extensions.<br/>
	/// Hint: Useful extensions have to be for all different kinds of objects inheriting Token so you come up with extensions 
	/// like "IsReservedWord(ReservedWords aWord)" that could be applied on both (C#) TokenEditBox ParseTree node objects and (IronPython) Tokens.<br/>
	/// This eventually prevents cumbersome class checking and makes the shared code between tools (esp. LanguageExpresso and the 
	/// ConditionEditor) manageable.
	/// </summary>
	public static class TokenExtensions
	{
		/// <summary>
		/// Checks whether the given token is a reserved word token with word set to aWord.
		/// </summary>
		public static bool IsReservedWord( this Token aToken, ReservedWordToken.ReservedWords aWord )
		{
			// A null token also yields false, since the as cast gives null and an extension method
			// can be invoked on a null reference.
			ReservedWordToken word = aToken as ReservedWordToken;
			return word != null && word.Word == aWord;
		}

		/// <summary>
		/// Checks whether the given token is a operator token with kind set to aKind.
		/// </summary>
		public static bool IsOperatorToken( this Token aToken, OperatorToken.OperatorKind aKind )
		{
			OperatorToken op = aToken as OperatorToken;
			return op != null && op.Kind == aKind;
		}

		/// <summary>
		/// Checks whether the given token is a delimiter token with EOS (end of stream) text contents.
		/// </summary>
		public static bool IsEndOfStream( this Token aToken )
		{
			// Tokens other than delimiters never count as end of stream, whatever their value.
			DelimiterToken del = aToken as DelimiterToken;
			if ( del == null )
			{
				return false;
			}

			// End of stream is recognised in two ways: a null or empty value, or a value of
			// exactly the single character 0x1A.
			return string.IsNullOrEmpty( del.Value ) || del.Value == string.Empty + (char)0x1A;
		}

		/// <summary>
		/// Checks whether the given token is an opening parenthesis.
		/// </summary>
		public static bool IsOpenParenthesis( this Token aToken )
		{
			BraceToken brace = aToken as BraceToken;
			// Form and kind must both match, so opening braces of any other kind return false.
			return brace != null && brace.Form == BraceToken.BraceForm.Open && brace.Kind == BraceToken.BraceKind.Parenthesis;
		}

		/// <summary>
		/// Checks whether the given token is an closing parenthesis.
		/// </summary>
		public static bool IsCloseParenthesis( this Token aToken )
		{
			BraceToken brace = aToken as BraceToken;
			return brace != null && brace.Form == BraceToken.BraceForm.Close && brace.Kind == BraceToken.BraceKind.Parenthesis;
		}

		/// <summary>
		/// Checks whether the given token is a qualifier token.
		/// </summary>
		public static bool IsQualifier( this Token aToken )
		{
			OperatorToken op = aToken as OperatorToken;
			// Same result as IsOperatorToken(OperatorToken.OperatorKind.Qualifier); tokens that
			// are not operators give false.
			return op != null && op.Kind == OperatorToken.OperatorKind.Qualifier;
		}

		/// <summary>
		/// Checks whether the given token is a dereference operator token.
		/// </summary>
		public static bool IsDereference( this Token aToken )
		{
			OperatorToken op = aToken as OperatorToken;
			return op != null && op.Kind == OperatorToken.OperatorKind.Dereference;
		}

		/// <summary>
		/// Checks whether the given token is a separator token.
		/// </summary>
		public static bool IsSeparator( this Token aToken )
		{
			OperatorToken op = aToken as OperatorToken;
			return op != null && op.Kind == OperatorToken.OperatorKind.Separator;
		}
	}
}
