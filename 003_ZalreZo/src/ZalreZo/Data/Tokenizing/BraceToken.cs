using System;
using ZalreZo.Exceptions;

namespace ZalreZo.Data.Tokenizing
{
	/// <summary>
	/// Specifies that a braces token was found.
	/// </summary>
	/// <description>
	/// Braces tokens have the following format:
	/// <list type="bullet">
	/// <item>{ - Braces (Form: Open, Kind: Brace)</item>
	/// <item>} - Braces (Form: Close, Kind: Brace)</item>
	/// <item>[ - Brackets (Form: Open, Kind: Bracket)</item>
	/// <item>] - Brackets (Form: Close, Kind: Bracket)</item>
	/// <item>( - Parenthesis (Form: Open, Kind: Parenthesis)</item>
	/// <item>) - Parenthesis (Form: Close, Kind: Parenthesis)</item>
	/// </list>
	/// </description>
	public class BraceToken
		: Token
	{
		/// <summary>
		/// Lists all open brace characters.
		/// </summary>
		const string cOpenBraces = "{[(";

		/// <summary>
		/// Lists all closing brace characters.
		/// </summary>
		const string cCloseBraces = "}])";

		/// <summary>
		/// Specifies some kind of brace tokens.
		/// </summary>
		public enum BraceKind
		{
			/// <summary>
			/// The order must match the characters in cOpenBraces and cCloseBraces, because Parse
			/// casts the index to this enum.
			/// </summary>
			Brace,
			Bracket,
			Parenthesis
		}

		/// <summary>
		/// gets or sets the kind of this token.
		/// </summary>
		public BraceKind Kind { get; set; }

		/// <summary>
		/// Specifies the different forms of a brace token.
		/// </summary>
		public enum BraceForm
		{
			Open,
			Close
		}

		/// <summary>
		/// gets or sets the form of this brace token.
		/// </summary>
		public BraceForm Form { get; set; }

		/// <summary>
		/// gets or sets a reference to the brace token, that matches this one.
		/// </summary>
		/// <value>The matching brace.</value>
		public BraceToken MatchingBrace { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="BraceToken"/> class.
		/// </summary>
		/// <param name="aTokenizer">The tokenizer, that located this token.</param>
		/// <param name="aLineNumber">The line number, where this token began.</param>
		/// <param name="aColumnNumber">The column number, where this token began.</param>
		public BraceToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber)
			: base(aTokenizer, aLineNumber, aColumnNumber)
		{
			Category = TokenCategory.Brace;

			// Stays null until it is assigned.
			MatchingBrace = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BraceToken"/> class.
		/// </summary>
		/// <param name="aTokenizer">The tokenizer, that located this token.</param>
		/// <param name="aPosition">The line and column numbers of the brace token.</param>
		public BraceToken(Tokenizer aTokenizer, IPositionedItem aPosition)
			: this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber)
		{
		}

		/// <summary>
		/// Parses a brace token.
		/// </summary>
		/// <exception cref="ParseException">Thrown, if a brace specific sytax error occured.</exception>
		/// <exception cref="EndOfStreamException">Thrown when the current position in the stream is located behind the last item.</exception>
		public void Parse()
		{
			int tBracePosition;

			Length = 1;
			// The start position is taken before reading, so it points at the brace itself. A
			// brace token is always one character long.
			StartPosition = Tokenizer.Lexer.TextPos;

			var tCharacter = Tokenizer.Lexer.GetNextChar();

			// Index 0, 1 or 2 maps to Brace, Bracket or Parenthesis. For example, '(' gives 2.
			tBracePosition = cOpenBraces.IndexOf(tCharacter);

			if (tBracePosition >= 0)
			{
				Kind = (BraceKind)tBracePosition;
				Form = BraceForm.Open;
			}
			else
			{
				tBracePosition = cCloseBraces.IndexOf(tCharacter);

				// Any other character throws, and by then it has already been consumed from the
				// lexer.
				if (tBracePosition >= 0)
				{
					Kind = (BraceKind)tBracePosition;
					Form = BraceForm.Close;
				}
				else
					throw new ParseException(this, "{{InvalidBraceCharacter}}Unable to match character '{0}' as a valid brace character.", tCharacter);
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			// Form and Kind are written without a separator, for example "OpenBrace".
			return base.ToString() + string.Format("  Type: {0}{1}\r\n", Form, Kind);
		}
	}
}
