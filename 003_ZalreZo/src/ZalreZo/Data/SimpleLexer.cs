/*
 * Reads characters from an in-memory string while tracking the text position, line and column, and
 * pulls names, qualified names, integers, quoted strings and comma-separated lists out of that
 * text. Every reader goes through NextChar, which turns both CR and CRLF into a single '\n'. A
 * one-character push-back slot lets a reader un-read the character that ended its token. PushState
 * and PopState keep saved positions on a stack so that parsing can back up. Malformed input raises
 * ParseException with a line and column.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Text;
using ZalreZo.Exceptions;

namespace ZalreZo.Data
{
  public class SimpleLexer : PositionedItem
  {
    /// <summary>
    /// Snapshot of the position counters and the push-back slot, so PopState can restore the lexer
    /// exactly as it was.
    /// </summary>
    public class LexerBookmark : IPositionedItem
    {
      public char PushbackChar { get; set; }

      public int TextPos { get; set; }

      public int LineNumber { get; set; }

      public int ColumnNumber { get; set; }
    }

    #region Fields

    /// <summary>
    /// Value that the readers return once the text is used up. If it comes out of the push-back
    /// slot, NextChar reports end of input.
    /// </summary>
    public const char EOF_CHAR = (char) 26;

    /// <summary>
    /// Marks the push-back slot as empty.
    /// </summary>
    public const char NULL_CHAR = (char) 0;

    private const string VALID_NAME_CHARS =
      "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ_1234567890";

    private int mTextPos;

    private readonly char[] mText;

    /// <summary>
    /// One-character push-back slot, read before the text array. PushBack moves mTextPos back one
    /// step and NextChar moves it forward again, so mTextPos stays consistent with the slot.
    /// </summary>
    private char mPushBackChar;

    private readonly Stack<LexerBookmark> mBookmarks;

    #endregion fields

    #region Properties

    public string Context
    {
      get
      {
        // Works back to the start of the current line from the column. Example: at position 14,
        // column 5, the start is 10 and the end is 34, so the result runs from the line start to
        // 20 characters past the cursor, cut off at the end of the text.
        var lStart = mTextPos - (mColumnNumber - 1);
        var lEnd = lStart + mColumnNumber + 20 - 1;
        return new string(mText, lStart, System.Math.Min(mText.Length - lStart, lEnd - lStart));
      }
    }

    public int TextPos
    {
      get { return mTextPos; }
    }

    #endregion Properties

    #region Constructors

    /// <summary>
    /// Constructs an instance of SimpleLexer.
    /// </summary>
    public SimpleLexer(string pText)
    {
      mText = (pText ?? string.Empty).ToCharArray();
      mTextPos = 0;
      mLineNumber = 1;
      mColumnNumber = 1;
      mPushBackChar = NULL_CHAR;
      mBookmarks = new Stack<LexerBookmark>();
    }

    #endregion Constructors

    #region Public methods

    public LexerBookmark GetBookmark()
    {
      return new LexerBookmark
      { ColumnNumber = mColumnNumber, LineNumber = mLineNumber, TextPos = mTextPos, PushbackChar = mPushBackChar };
    }

    public void PushState()
    {
      mBookmarks.Push(GetBookmark());
    }

    /// <summary>
    /// With aActivate false, the newest bookmark is dropped and the lexer keeps its current
    /// position. An empty stack is ignored.
    /// </summary>
    public void PopState(bool aActivate)
    {
      if (mBookmarks.Count > 0)
      {
        LexerBookmark lBookmark = mBookmarks.Pop();
        if (aActivate)
        {
          mLineNumber = lBookmark.LineNumber;
          mColumnNumber = lBookmark.ColumnNumber;
          mTextPos = lBookmark.TextPos;
          mPushBackChar = lBookmark.PushbackChar;
        }
      }
    }

    public bool HasNextChar()
    {
      return (mPushBackChar != NULL_CHAR || mTextPos < mText.Length);
    }

    public char PeekChar()
    {
      if (mPushBackChar != NULL_CHAR)
      {
        return mPushBackChar;
      }
      if (mTextPos >= mText.Length)
      {
        return EOF_CHAR;
      }
      return mText[mTextPos];
    }

    public bool EndReached()
    {
      // True when the push-back slot is empty and no text remains, since PeekChar then returns
      // EOF_CHAR.
      return PeekChar() == EOF_CHAR;
    }

    public char GetNextChar()
    {
      char lNext;
      if (!NextChar(out lNext))
      {
        return EOF_CHAR;
      }
      return lNext;
    }

    public bool NextChar(out char pChar)
    {
      // A pushed-back character is handed back without running the newline logic again, because it
      // already went through that logic when it was first read.
      if (mPushBackChar != NULL_CHAR)
      {
        pChar = mPushBackChar;
        mPushBackChar = NULL_CHAR;
        mColumnNumber++;
        mTextPos++;
        return pChar != EOF_CHAR;
      }
      if (HasNextChar())
      {
        pChar = mText[mTextPos++];
        mColumnNumber++;
        // Both a lone CR and CRLF come out as one '\n' and advance the line once. For CRLF, the
        // nested GetNextChar reads the '\n', and that read updates the line and column.
        if (pChar == '\r')
        {
          if (PeekChar() == '\n')
          {
            GetNextChar();
          }
          else
          {
            mLineNumber++;
            mColumnNumber = 1;
          }
          pChar = '\n';
        }
        else if (pChar == '\n')
        {
          mLineNumber++;
          mColumnNumber = 1;
        }
        return true;
      }
      pChar = EOF_CHAR;
      return false;
    }

    public void PushBack(char pChar)
    {
      // Only one character can wait in the slot at a time. A second push-back before a read
      // throws.
      if (mPushBackChar == NULL_CHAR)
      {
        mPushBackChar = pChar;
        mColumnNumber--;
        mTextPos--;
        return;
      }
      throw new System.ArgumentException("Only one char push-back allowed");
    }

    public void SkipWhiteSpace()
    {
      char lInChar;

      // Reads forward until it meets the first character that is not whitespace. That character is
      // pushed back so the next reader sees it.
      while ((NextChar(out lInChar)))
      {
        if (!char.IsWhiteSpace(lInChar))
        {
          PushBack(lInChar);
          return;
        }
      }
    }

    public void MatchString(string aString)
    {
      char lInChar, lRefChar;
      foreach (char lChar in aString)
      {
        lRefChar = lChar;
        if (!NextChar(out lInChar))
        {
          // The error reports the position after the last character read, not where the string
          // began.
          throw new ParseException(mLineNumber, mColumnNumber,
                                                "{{UnexpectedStringEof}}Unexpected EOF (end of file) while reading a literal string.",
                                                aString);
        }
        if (lInChar != lRefChar)
        {
          throw new ParseException(mLineNumber, mColumnNumber,
                                                "{{UnableToMatchString}}Unable to match required string '{0}'.", aString);
        }
      }
    }

    public string ReadName()
    {
      var lResultBuf = new StringBuilder(10);
      char lInChar;
      while (NextChar(out lInChar))
      {
        int lCharIdx = VALID_NAME_CHARS.IndexOf(lInChar);
        if (lCharIdx >= 0)
        {
          // The last 10 valid characters are digits, so an index below length-10 means a letter or
          // underscore. Example: "1abc" stops at once, pushes back '1' and returns null, while
          // "a1b" returns "a1b".
          if (lResultBuf.Length > 0 ||
              (lResultBuf.Length == 0 && lCharIdx < (VALID_NAME_CHARS.Length - 10 /*10 numbers*/)))
          {
            // cannot start with a number
            lResultBuf.Append(lInChar);
            continue;
          }
        }
        PushBack(lInChar);
        break;
      }
      // Returns null, not an empty string, when the first character cannot begin a name.
      return lResultBuf.Length > 0 ? lResultBuf.ToString() : null;
    }

    public string GetRestOfLine()
    {
      var lResult = new StringBuilder();
      char lCh;

      // The '\n' that ends the line is used up but left out of the result. At end of text the
      // partial line is returned.
      while (NextChar(out lCh))
      {
        if (lCh == '\n')
        {
          return lResult.ToString();
        }
        lResult.Append(lCh);
      }
      return lResult.ToString();
    }
    
    public void SkipToNextLine()
    {
      // A column of 1 or less means the lexer is already at the start of a line, so nothing is
      // skipped.
      if (mColumnNumber <= 1)
      {
        return;
      }

      char lCh;

      while (NextChar(out lCh))
      {
        if (lCh == EOF_CHAR)
          return;
        // The column is reset to 1 only after a newline is read, so this stops just past the line
        // break.
        if (mColumnNumber == 1)
        {
          return;
        }
      }
    }

    public string ReadQualifiedName(string aNamespaceDelimiter)
    {
      var lResult = new StringBuilder(40);
      while (true)
      {
        string lName = ReadName();
        lResult.Append(lName);
        // Only the delimiter's first character is peeked. MatchString then has to match the whole
        // delimiter. Example: "A::B" with "::" gives "A::B", and a null name adds nothing to the
        // result.
        if (PeekChar() != aNamespaceDelimiter[0])
        {
          break;
        }
        MatchString(aNamespaceDelimiter);
        lResult.Append(aNamespaceDelimiter);
      }
      return lResult.ToString();
    }

    public string ReadDelimitedString(char aDelimiter)
    {
      // Every path either returns a built string or throws, so the result is never null.
      Contract.Ensures(Contract.Result<string>() != null);

      var lResult = new StringBuilder(40);
      char lCh, lPrevCh = '\0';
      int lLineNumber = mLineNumber;
      // The start position is saved so the EOF error points at the opening of the string, not at
      // the end of the text.
      int lColNumber = mColumnNumber;
      while (NextChar(out lCh))
      {
        if (lCh == aDelimiter)
        {
          // A backslash just before the delimiter keeps the delimiter in the text. The backslash
          // itself was already added. Example: with '"', the input a\"b" gives a\"b.
          if (lPrevCh == '\\')
          {
            lResult.Append(lCh);
          }
          else
          {
            return lResult.ToString();
          }
        }
        else
        {
          lResult.Append(lCh);
        }
        lPrevCh = lCh;
      }
      throw new ParseException(lLineNumber, lColNumber,
                                            "{{UnexpectedEofReadingDelimitedString}}Unexpected EOF (end of file) while reading a delimited string.");
    }

    public long ReadInteger()
    {
      var lResultBuf = new StringBuilder(10);
      char lInChar;
      bool lReadAtLeastOneChar = false;
      int minLen = 1;
      while (NextChar(out lInChar))
      {
        // A sign is only accepted as the very first character. minLen then rises to 2, so a lone
        // "+" or "-" is rejected.
        if (!lReadAtLeastOneChar && (lInChar == '+' || lInChar == '-'))
        {
          lResultBuf.Append(lInChar);
          lReadAtLeastOneChar = true;
          minLen++;
          continue;
        }
        if (char.IsDigit(lInChar))
        {
          lReadAtLeastOneChar = true;
          lResultBuf.Append(lInChar);
        }
        else
        {
          PushBack(lInChar);
          break;
        }
      }
      long lResult;
      // TryParse also fails when the digits overflow a long, so values out of range become a
      // ParseException. Example: "-12x" returns -12 and leaves 'x' pushed back.
      if (lResultBuf.Length < minLen || !System.Int64.TryParse(lResultBuf.ToString(), out lResult))
      {
        throw new ParseException(mLineNumber, mColumnNumber, "{{InvalidNumber}}Invalid number found.");
      }
      return lResult;
    }

    /// <summary>
    /// Read a list of values
    /// </summary>
    /// <param name="pEndOfListChar">Character that ends the list.</param>
    /// <param name="pQuoted">Whether the values are enclosed in double quotes.</param>
    /// <returns>The values read.</returns>
    public List<string> ReadValueList(char pEndOfListChar, bool pQuoted)
    {
      var lResult = new List<string>();
      while (true)
      {
        SkipWhiteSpace();
        string lValue;
        if (pQuoted)
        {
          // Whitespace has already been skipped, so the opening quote must be the next character.
          // ReadDelimitedString then reads up to the closing quote.
          if (GetNextChar() != SigilTypes.DQuote)
          {
            throw new ParseException(this, "{{ExpectingQuotingChar}}Expecting quoting character '\"'.");
          }
          lValue = ReadDelimitedString(SigilTypes.DQuote);
        }
        else
        {
          lValue = ReadName();
        }
        // Only an unquoted value can be null here, when ReadName finds no valid first character.
        // At least one value is required, so an empty list fails.
        if (lValue == null)
        {
          throw new ParseException(this, "{{UnableToParseString}}Unable to parse a string.");
        }
        lResult.Add(lValue);

        SkipWhiteSpace();
        char lNext = GetNextChar();
        // After each value, the end character finishes the list and a comma asks for another
        // value. Example: with ')', the input a, b) gives ["a","b"].
        if (lNext != pEndOfListChar)
        {
          if (lNext != SigilTypes.Comma)
          {
            throw new ParseException(this,
                                                  "{{ExpectedCommaParsingList}}Expected ',' but found '{0}' when parsing an element of a list.",
                                                  lNext);
          }
          continue;
        }
        break;
      }
      return lResult;
    }

    /// <summary>
    /// Returns a part of the lexer's text.
    /// </summary>
    /// <param name="aStartPos">Position where to start returning the text.</param>
    /// <param name="aLength">Length of the text block to return.</param>
    /// <returns>The text block.</returns>
    public string GetText(int aStartPos, int aLength)
    {
      // A start position outside the text gives an empty string, and the length is cut off at the
      // end of the text.
      if (aStartPos < 0 || aStartPos >= mText.Length)
        return string.Empty;
      return new string(mText, aStartPos, System.Math.Min(aLength, mText.Length - aStartPos));
    }
    #endregion Public methods
  }
}
