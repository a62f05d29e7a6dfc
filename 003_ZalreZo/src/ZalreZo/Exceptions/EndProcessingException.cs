/*
 * Signals that processing should stop early, at warning severity, with header and body text given
 * as localization keys that share one prefix.
 */
#region using...

using System;

#endregion

namespace ZalreZo.Exceptions
{
    /// <summary>
    /// This Exception will prematurely end the export process.
    /// </summary>
    public class EndProcessingException : BaseException
    {
        #region constructor...

        /// <summary>
        /// The cast to string picks the message overload; a bare null would match both the string
        /// constructor and the Exception constructor.
        /// </summary>
        public EndProcessingException()
            : this((string)null)
        {
        }

        public EndProcessingException(string pMessage, params object[] pArgs)
            : this(null, pMessage, pArgs)
        {
        }

        /// <summary>
        /// With only an inner exception, the message becomes the "Body" key, which pairs with the
        /// "Caption" key that HeaderText builds from the same prefix.
        /// </summary>
        public EndProcessingException(Exception pInnerException)
            : this(pInnerException, "/Lib.Util.EndProcessingException.Body")
        {
        }
        public EndProcessingException(Exception pInnerException, string pMessage, params object[] pArgs)
            : base(pInnerException, pMessage, pArgs)
        {
        }

        #endregion

        private const string ABS_LOCALIZATION_NAMESPACE = @"/Lib.Util.EndProcessingException.";

        #region Properties

        /// <summary>
        /// Returns Severity.Warning.
        /// </summary>
        public override SeverityLevel Severity
        {
            get
            {
                return SeverityLevel.Warning;
            }
        }

        public override string HeaderText
        {
            get { return ABS_LOCALIZATION_NAMESPACE + "Caption"; }
        }

        #endregion
    }
}
