using System;

namespace ZalreZo.Bootstrapping
{
    /// <summary>
    /// Start-up error. The message is the key of the text to show, <see cref="Params"/> its arguments.
    /// </summary>
    public class ManifestException : Exception
    {
        /// <summary>
        /// aMessageKey is a text repository key. The launcher passes it with Params to FatalExit.
        /// </summary>
        public ManifestException(string aMessageKey, params object[] aParams)
            : base(aMessageKey)
        {
            Params = aParams;
        }

        public object[] Params { get; private set; }
    }

    /// <summary>
    /// Thrown when the application manifest is missing or unreadable.
    /// </summary>
    public class InvalidManifestException : Exception
    {
        public InvalidManifestException()
            : base("No valid application manifest (*.AppManifest) found")
        {
        }
    }
}
