using System;
using ZalreZo.Data;

namespace ZalreZo.Exceptions
{
    /// <summary>
    /// Syntax error at a line and column of a parsed text; the message starts with the position.
    /// </summary>
    public class ParseException : BaseException
    {
        private readonly string mMessage;

        public ParseException(int aLineNumber, int aColumnNumber, string aMessagePattern, params object[] aArgs)
            : base(null, aMessagePattern, aArgs)
        {
            mMessage = string.Format("Line {0}, column {1}: {2}", aLineNumber, aColumnNumber, FormatMessage(aMessagePattern, aArgs));
        }

        /// <summary>
        /// aPosition must not be null.
        /// </summary>
        public ParseException(IPositionedItem aPosition, string aMessagePattern, params object[] aArgs)
            : this(aPosition.LineNumber, aPosition.ColumnNumber, aMessagePattern, aArgs)
        {
        }

        public override string Message
        {
            get { return mMessage; }
        }
    }
}
