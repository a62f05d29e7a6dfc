using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZalreZo.Data;

namespace ZalreZo.Logger
{
    /// <summary>
    /// Base of all loggers: filters entries by their type and forwards every entry to its targets.
    /// </summary>
    public abstract class Logger : ILogger, IDisposable
    {
        /// <summary>
        /// One char per LogEntryType, indexed by (int)type + 1.
        /// </summary>
        protected static readonly char[] sEntryTypeChars = { '?', 'F', 'E', 'W', 'I', 'A', 'N', 'D', 'T', 'C' };

        /// <summary>
        /// Starts as a DummyLogger, so callers of AppLogger never need a null check.
        /// </summary>
        private static Logger sAppLogger = new DummyLogger();

        /// <summary>
        /// One flag per LogEntryType, at index (int)type + 1. All flags are true after
        /// construction.
        /// </summary>
        private readonly bool[] mLogLevels = new bool[sEntryTypeChars.Length];

        private readonly object mTargetLock = new object();

        /// <summary>
        /// Targets every entry is forwarded to (replaced on change, so it can be enumerated without a lock).
        /// </summary>
        protected IEnumerable<ILogger> mAlternateLogs = new ILogger[0];

        protected Logger()
        {
            SetFullLogging();
        }

        /// <summary>
        /// Logger of the application; never null (a DummyLogger until one is set).
        /// </summary>
        public static Logger AppLogger
        {
            get { return sAppLogger; }
            set { sAppLogger = value ?? new DummyLogger(); }
        }

        protected abstract void InternalAddEntry(CultureInfo aCulture, LogEntryType aType, string aText, params object[] aArgs);

        /// <summary>
        /// The level filter applies only to this logger's own output. Every entry is forwarded to
        /// all targets, which apply their own levels.
        /// </summary>
        public virtual void AddEntry(CultureInfo aCulture, LogEntryType aType, string aText, params object[] aArgs)
        {
            if (IsDesiredType(aType))
                InternalAddEntry(aCulture, aType, aText, aArgs);

            // Enumerates the array current at this moment. AddTarget and Dispose replace it rather
            // than change it, so no lock is needed here.
            foreach (var lTarget in mAlternateLogs)
                lTarget.AddEntry(aCulture, aType, aText, aArgs);
        }

        public void AddEntry(LogEntryType aType, string aText, params object[] aArgs)
        {
            AddEntry(CultureInfo.InvariantCulture, aType, aText, aArgs);
        }

        public void Trace(string aText, params object[] aArgs)
        {
            AddEntry(LogEntryType.Trace, aText, aArgs);
        }

        public void Debug(string aText, params object[] aArgs)
        {
            AddEntry(LogEntryType.Debug, aText, aArgs);
        }

        public void Info(string aText, params object[] aArgs)
        {
            AddEntry(LogEntryType.Info, aText, aArgs);
        }

        public void Note(string aText, params object[] aArgs)
        {
            AddEntry(LogEntryType.Note, aText, aArgs);
        }

        public void Attention(string aText, params object[] aArgs)
        {
            AddEntry(LogEntryType.Attention, aText, aArgs);
        }

        public void Warning(string aText, params object[] aArgs)
        {
            AddEntry(LogEntryType.Warning, aText, aArgs);
        }

        public void Error(string aText, params object[] aArgs)
        {
            AddEntry(LogEntryType.Error, aText, aArgs);
        }

        public void Fatal(string aText, params object[] aArgs)
        {
            AddEntry(LogEntryType.Fatal, aText, aArgs);
        }

        public void DumpException(Exception aException)
        {
            DumpException(aException, null);
        }

        /// <summary>
        /// Logs the text and a full dump of the exception chain as an error.
        /// </summary>
        public void DumpException(Exception aException, string aText, params object[] aArgs)
        {
            // The dump is passed as an argument to "{0}", so braces inside it are not read as
            // format items.
            AddEntry(LogEntryType.Error, "{0}", ExceptionFormatterRegistry.BuildDevDump(aException, aText, aArgs));
        }

        /// <summary>
        /// Adds a target that receives every entry (null and this logger are ignored).
        /// </summary>
        public void AddTarget(ILogger aTarget)
        {
            lock (mTargetLock)
            {
                // Builds a new array so readers enumerating the old one are unaffected. A target
                // already in the list is ignored.
                if (aTarget != null && aTarget != this && !mAlternateLogs.Contains(aTarget))
                    mAlternateLogs = mAlternateLogs.Concat(new[] { aTarget }).ToArray();
            }
        }

        /// <summary>
        /// Logs only the given types.
        /// </summary>
        public void SetLogLevel(params LogEntryType[] aTypes)
        {
            // Example: SetLogLevel(Error, Fatal) turns off all other types. With no arguments the
            // logger becomes silent.
            MakeSilent();

            foreach (var lType in aTypes)
                AddLogLevel(lType);
        }

        public void AddLogLevel(LogEntryType aType)
        {
            SetLevel(aType, true);
        }

        public void RemoveLogLevel(LogEntryType aType)
        {
            SetLevel(aType, false);
        }

        public void MakeSilent()
        {
            Array.Clear(mLogLevels, 0, mLogLevels.Length);
        }

        public void SetFullLogging()
        {
            for (var i = 0; i < mLogLevels.Length; i++)
                mLogLevels[i] = true;
        }

        /// <summary>
        /// Gives the log levels of this logger to the targets that are loggers.
        /// </summary>
        public void PushLogLevelToTargets()
        {
            // Copies the flags only to direct targets, not to their targets. Targets that are not
            // a Logger keep their own filtering.
            foreach (var lTarget in mAlternateLogs.OfType<Logger>())
                Array.Copy(mLogLevels, lTarget.mLogLevels, mLogLevels.Length);
        }

        protected bool IsDesiredType(LogEntryType aType)
        {
            var lIndex = (int)aType + 1;
            // Example: Unknown (-1) uses slot 0 and Canceled (8) uses slot 9. Values outside the
            // enum are never logged.
            return lIndex >= 0 && lIndex < mLogLevels.Length && mLogLevels[lIndex];
        }

        /// <summary>
        /// Formats an entry with its type char and time, as the simple loggers write it.
        /// </summary>
        protected static string FormatLine(CultureInfo aCulture, LogEntryType aType, string aText, object[] aArgs)
        {
            var lText = aText ?? string.Empty;

            if (aArgs != null && aArgs.Length > 0)
            {
                try
                {
                    lText = string.Format(aCulture, lText, aArgs);
                }
                catch (FormatException)
                {
                    // A pattern that does not fit its arguments is kept and the arguments are
                    // appended, so the entry is not lost.
                    lText += " -- " + string.Join(" -- ", aArgs);
                }
            }

            var lIndex = (int)aType + 1;
            var lChar = lIndex >= 0 && lIndex < sEntryTypeChars.Length ? sEntryTypeChars[lIndex] : '?';
            // Example: an Error at 14:03:07.125 gives "14:03:07.125 [E]: text". Local time is
            // used, with no date.
            return string.Format(CultureInfo.InvariantCulture, "{0:HH:mm:ss.fff} [{1}]: {2}", DateTime.Now, lChar, lText);
        }

        private void SetLevel(LogEntryType aType, bool aOn)
        {
            var lIndex = (int)aType + 1;

            // Types outside the enum range are ignored.
            if (lIndex >= 0 && lIndex < mLogLevels.Length)
                mLogLevels[lIndex] = aOn;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the logger; it stops forwarding to its targets.
        /// </summary>
        public virtual void Dispose(bool aDisposing)
        {
            lock (mTargetLock)
            {
                mAlternateLogs = new ILogger[0];
            }
        }
    }
}
