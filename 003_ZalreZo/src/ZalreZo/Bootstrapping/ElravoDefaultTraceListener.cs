using System;
using System.Diagnostics;
using System.Windows.Forms;
using ZalreZo.Manifests;

namespace ZalreZo.Bootstrapping
{
    /// <summary>
    /// Sends Debug/Trace output and failed assertions to the application log.
    /// </summary>
    public class ElravoDefaultTraceListener : TraceListener
    {
        /// <summary>
        /// Both flags come from the manifest when the launcher installs this listener. Together
        /// they decide whether Fail may show a dialog.
        /// </summary>
        private readonly bool mIsInteractive;
        private readonly bool mIsUnitTested;

        public ElravoDefaultTraceListener(bool aIsInteractive, bool aIsUnitTested)
        {
            mIsInteractive = aIsInteractive;
            mIsUnitTested = aIsUnitTested;
        }

        public override void Write(string aMessage)
        {
            // Every Write becomes its own log entry at Attention level.
            ApplicationManifest.GetLogger().Attention("{0}", aMessage);
        }

        public override void WriteLine(string aMessage)
        {
            // No line break is added; each WriteLine call is already a separate entry.
            Write(aMessage);
        }

        public override void Fail(string aMessage, string aDetailMessage)
        {
            // The stack trace includes file and line info where symbols are available.
            string lText = $"Assertion failed: {aMessage} {aDetailMessage}\r\n{new StackTrace(true)}";
            Write(lText);

            // a dialog only where a user sits in front of a desktop (never in tests or services)
            if (mIsInteractive && !mIsUnitTested && Environment.UserInteractive)
            {
                // A failing dialog must not turn an assertion into a crash, so all errors are
                // swallowed.
                try
                {
                    MessageBox.Show(lText, "Assertion failed");
                }
                catch
                {
                }
            }
        }
    }
}
