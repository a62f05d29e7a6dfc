using System;
using System.Globalization;

namespace ZalreZo.Exceptions
{
    /// <summary>
    /// Base of the project's exceptions. The message pattern may start with a "{{Key}}" text id;
    /// the message is the text after it, formatted with the arguments.
    /// </summary>
    public class BaseException : Exception
    {
        /// <summary>
        /// MessagePattern and Args keep the raw input, while Message holds the formatted text
        /// without the {{Key}} prefix. Args is never null.
        /// </summary>
        public BaseException(Exception aInnerException, string aMessagePattern, params object[] aArgs)
            : base(FormatMessage(aMessagePattern, aArgs), aInnerException)
        {
            MessagePattern = aMessagePattern;
            Args = aArgs ?? new object[0];
        }

        public string MessagePattern { get; private set; }

        public object[] Args { get; private set; }

        /// <summary>
        /// Details for developers.
        /// </summary>
        public string Details { get; set; }

        /// <summary>
        /// Log collected while the error happened.
        /// </summary>
        public string Log { get; set; }

        public virtual SeverityLevel Severity
        {
            get { return SeverityLevel.Error; }
        }

        public virtual string HeaderText
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// The pattern without its "{{Key}}" prefix, formatted with the arguments (unformatted if it does not fit them).
        /// </summary>
        protected static string FormatMessage(string aMessagePattern, object[] aArgs)
        {
            if (aMessagePattern == null)
                return null;

            var lText = aMessagePattern;

            // Example: "{{NotFound}}File {0} missing" with "a.txt" gives "File a.txt missing". A
            // "{{" without a closing "}}" keeps the whole text.
            if (lText.StartsWith("{{"))
            {
                var lEnd = lText.IndexOf("}}", 2, StringComparison.Ordinal);

                if (lEnd >= 0)
                    lText = lText.Substring(lEnd + 2);
            }

            // Without arguments, braces are not interpreted, so a literal "{" needs no escaping.
            if (aArgs == null || aArgs.Length == 0)
                return lText;

            try
            {
                return string.Format(CultureInfo.InvariantCulture, lText, aArgs);
            }
            catch (FormatException)
            {
                return lText;
            }
        }
    }
}
