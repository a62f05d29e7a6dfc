using System;
namespace Elravo.Editor.Scripting
{
	/// \addtogroup Scripting
	/// @{
	/// Class that allows to parse expressions like "ElravoGlobalVariables.Default.{myvar}" to retrieve "Default" and "myvar".
	public class StorageFormParser
	{
		public enum State
		{
			Reading,	// no namespace identifier
			Namespace,	// next: } or {
			Separator,	// next: .
			StartOfVariable,	// next: {
			Variable,	// next: }
		}

		private string mExpression;

		public State CurrentState { get; private set; }	///< The current state
		public int CurrentIndex { get; private set; }	///< The current index over the string
		public int IdentifierStartIdx { get; private set; }	///< Index where the identifier starts

		public void Begin( string aExpression )
		{
			mExpression = aExpression;
			CurrentState = State.Reading;
			CurrentIndex = 0;
			IdentifierStartIdx = -1;
		}

		/// <returns>true if we parsed character successfully or have more characters to parse</returns>
		public bool Parse()
		{
			if( CurrentIndex == mExpression.Length )
				return false;

			char ch = mExpression[CurrentIndex];

			switch( CurrentState )
			{
				case State.Reading:
					if( ch == '{' )
					{
						IdentifierStartIdx = CurrentIndex + 1;
						CurrentState = State.Namespace;
					}
					break;
				case State.Namespace:
					if( ch == '{' )
					{
						// A '{' inside a name drops it, and that brace does not open a new one.
						CurrentState = State.Reading;
						IdentifierStartIdx = -1;
					}
					else if( ch == '}' )
					{
						// The namespace start stays set, so GetIdentifier can read it in this
						// state.
						CurrentState = State.Separator;
					}
					break;
				case State.Separator:
					if( ch != '.' )
					{
						CurrentState = State.Reading;
						IdentifierStartIdx = -1;
					}
					else
					{
						CurrentState = State.StartOfVariable;
					}
					break;
				case State.StartOfVariable:
					if( ch != '{' )
					{
						CurrentState = State.Reading;
						IdentifierStartIdx = -1;
					}
					else
					{
						IdentifierStartIdx = CurrentIndex + 1;
						CurrentState = State.Variable;
					}
					break;
				case State.Variable:
					if( ch == '{' )
					{
						CurrentState = State.Reading;
						IdentifierStartIdx = -1;
					}
					else if( ch == '}' )
					{
						// IdentifierStartIdx is kept, so HasIdentifer stays true in Reading until
						// the next '{' replaces it.
						CurrentState = State.Reading;
					}
					break;
			}
			++CurrentIndex;
			return true;
		}

		public string GetIdentifier()
		{
			// Valid only right after Parse has consumed the closing '}', because CurrentIndex is
			// already past it. For "{ab}", the start is 1 and CurrentIndex is 4, so the length is
			// 4-1-1=2, giving "ab".
			return mExpression.Substring( IdentifierStartIdx, CurrentIndex - IdentifierStartIdx - 1 );
		}

		/// <returns>true if we have an identifier in the current state</returns>
		public bool HasIdentifer()
		{
			return IdentifierStartIdx > -1;
		}
	}

	/// @}

	
}
