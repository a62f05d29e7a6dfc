using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

using ZalreZo.Manifests;
using ZalreZo.StaticUtils;

namespace ZalreZo.Logger
{
    /// <summary>
    /// Logger writing log-entries into a file on disk
    /// </summary>
    public class FileLogger : Logger
    {
        /// <summary>
        /// Absolute filename this logger is writing to
        /// </summary>
        protected readonly string mFullFilename;

        private string mTimeFormatString;
        private string mIndent;
        protected StreamWriter mWriter;
        protected DateTime mStartTime;
        protected TimeSpan mChangeFileInterval;
        protected DateTime mNextChangeTime;
        protected bool mChangePerDay = false;

        /// <summary>
        /// Filename that is used by this file logger
        /// </summary>
        public string Filename
        {
            get
            {
                return mFullFilename;
            }
        }

        /// <summary>
        /// Gets/Sets the formatting-string used for log-message timestamps
        /// </summary>
        public string TimeFormatString
        {
            get
            {
                return mTimeFormatString;
            }
            set
            {
                mTimeFormatString = value ?? DEFAULT_TIME_FORMAT;
            }
        }

        /// <summary>
        /// Forces an immediate flush of the internal buffers when an entry is logged
        /// </summary>
        public bool FlushAlways { get; set; }

        /// <summary>
        /// Create new FileLogger that keeps writing into the same logfile
        /// </summary>
        /// <param name="pFullFilename"></param>
        public FileLogger(string pFullFilename)
            : this(pFullFilename, false)
        {
        }

        /// <summary>
        /// Create new FileLogger that starts a new logfile after a set interval.
        /// A <paramref name="pChangeFileInterval"/> of TimeSpan.MinValue denotes no periodic change of the logfile
        /// </summary>
        /// <param name="pFullFilename"></param>
        /// <param name="pChangeFileInterval">specifies the interval of time in which a new logfile should be created or TimeSpan.MinValue</param>
        public FileLogger(string pFullFilename, TimeSpan pChangeFileInterval)
            : this(pFullFilename, false, pChangeFileInterval)
        {

        }

        /// <summary>
        /// Create new FileLogger where pChangePerDay will start a new logfile after midnight.
        /// The previous logfile is moved into the history and logging will
        /// be continued in the new file.
        /// </summary>
        /// <param name="pFullFilename"></param>
        /// <param name="pChangePerDay"></param>
        public FileLogger(string pFullFilename, bool pChangePerDay)
            : this(pFullFilename, pChangePerDay, TimeSpan.MinValue)
        {
        }

        /// <summary>
        /// Guards the swap of mWriter during rotation and closing against concurrent writes.
        /// </summary>
        protected object mLock = new object();

        /// <summary>
        /// Create new FileLogger that either starts a new logfile after midnight <paramref name="pChangePerDay"/>
        /// or starts a new logfile after a set interval <paramref name="pChangeFileInterval"/>.
        /// Note that only of the two is allowed to be active - so if pChangePerDay is true then pChangeFileInterval will be ignored.
        /// </summary>
        /// <param name="pFullFilename"></param>
        /// <param name="pChangePerDay">if true a new logfile will be started after midnight</param>
        /// <param name="pChangeFileInterval">specifies the interval of time in which a new logfile should be created or TimeSpan.MinValue</param>
        private FileLogger(string aFullFilename, bool aChangePerDay, TimeSpan aChangeFileInterval)
        {
            this.mFullFilename = aFullFilename;
            this.mChangePerDay = aChangePerDay;
            this.mChangeFileInterval = aChangeFileInterval;
            // Assigning null goes through the setter, which applies DEFAULT_TIME_FORMAT.
            this.TimeFormatString = null;
            // Debug builds and the "flushlog" command-line switch make every entry flush.
            this.FlushAlways = (ApplicationManifest.Instance != null && ApplicationManifest.Instance.IsDebugBuild)
                               || CommandLineParams.HasSwitch("flushlog");

            OpenNewFile();

            SetLogLevel(LogEntryType.Fatal, LogEntryType.Error, LogEntryType.Warning, LogEntryType.Info);
        }

        /// <summary>
        /// Dispose function. A FileLogger will close its opened file on dispose.
        /// </summary>
        /// <param name="pDisposing"></param>
        public override void Dispose(bool pDisposing)
        {
            try
            {
                if (mWriter != null)
                {
                    // The writer is closed only on an explicit dispose. The reference is cleared
                    // on both paths, so later entries are skipped.
                    if (pDisposing)
                    {
                        mWriter.Close();
                    }
                }
                mWriter = null;
            }
            catch (Exception lEx)
            {
                Console.WriteLine("FileLogger.<dispose> - " + lEx);
            }
            base.Dispose(pDisposing);
        }

        /// <summary>
        /// Adding a new entry using explicit culture info
        /// </summary>
        /// <param name="pCi"></param>
        /// <param name="pType"></param>
        /// <param name="pText"></param>
        /// <param name="pArgs"></param>
        protected override void InternalAddEntry(CultureInfo pCi, LogEntryType pType, string pText, params object[] pArgs)
        {
            if (mWriter == null)
            {
                return;
            }

            try
            {
                StringBuilder lLine = new StringBuilder();
                string lText = pText;
                // Without args the text is not passed to string.Format, so braces in it are
                // written literally.
                if (pArgs != null && pArgs.Length > 0)
                {
                    lText = string.Format(lText, pArgs);
                }
                string lHeader = BuildHeader(pCi, pType);
                // Only "\r\n" splits the text, so a lone "\n" stays inside one line. Continuation
                // lines get mIndent so they line up with the text after the header.
                string[] lLines = lText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                lLine.Append(lHeader).AppendLine(lLines[0]);
                for (int i = 1; i < lLines.Length; i++)
                {
                    lLine.Append(mIndent).AppendLine(lLines[i]);
                }

                lock (mLock)
                {
                    // Checked under mLock, so only one thread rotates the file, and only a write
                    // can trigger it. With the interval set to TimeSpan.MinValue the next change
                    // time is DateTime.MaxValue, so this is never true.
                    if (DateTime.Now > mNextChangeTime)
                    {
                        CloseOldAndOpenNewFile();
                    }

                    try
                    {
                        // A rotation just above may have failed to open the new file and left
                        // mWriter null.
                        if (mWriter == null)
                        {
                            return;
                        }

                        lock (mWriter)
                        {
                            mWriter.Write(lLine.ToString());
                            // Error, Warning, Fatal and Attention entries are flushed even when
                            // FlushAlways is off, so they reach the file without waiting for the
                            // buffer to fill.
                            if (this.FlushAlways ||
                                (pType == LogEntryType.Error) ||
                                (pType == LogEntryType.Warning) ||
                                (pType == LogEntryType.Fatal) ||
                                (pType == LogEntryType.Attention))
                            {
                                mWriter.Flush();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        public void CloseOldAndOpenNewFile()
        {
            lock (mLock)
            {
                if (mWriter != null)
                {
                    mWriter.Close();
                }

                OpenNewFile();
            } // lock
        }

        public void Close()
        {
            lock (mLock)
            {
                if (mWriter != null)
                {
                    mWriter.Close();
                }
            } // lock
        }

        private void OpenNewFile()
        {
            const int MAX_BACKUP = 20;

            // The history copy has to be made before the FileStream below, because FileMode.Create
            // truncates an existing file of the same name. Up to MAX_BACKUP (20) history files are
            // kept.
            FileUtils.MakeHistoryFile(this.mFullFilename, FileUtils.GetPath(this.mFullFilename), MAX_BACKUP);

            try
            {
                FileStream lStream = new FileStream(this.mFullFilename, FileMode.Create, FileAccess.Write, FileShare.Read);
                this.mWriter = new StreamWriter(lStream, Encoding.UTF8);
            }
            catch (Exception)
            {
                // If the open fails, entries are dropped quietly. The next change time is still
                // set below, so rotation tries to open the file again once it comes due.
                this.mWriter = null;
            }

            this.mStartTime = DateTime.Now;

            if (mChangePerDay)
            {
                // Changing per day takes precedence over any interval. A file opened at 14:30
                // changes at 00:00 the following day.
                this.mNextChangeTime = mStartTime.Date.AddDays(1);
            }
            else
            {
                // TimeSpan.MinValue means no periodic change. For example, a one-hour interval
                // with the file opened at 09:15 gives a next change at 10:15.
                this.mNextChangeTime = (mChangeFileInterval != TimeSpan.MinValue) ? mStartTime.Add(mChangeFileInterval) : DateTime.MaxValue;
            }
        }


        private const string DEFAULT_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        private string BuildHeader(CultureInfo aCulture, LogEntryType aType)
        {
            string lTimePart;
            // The thread name comes before the entry type in the output, which is why the format
            // indexes are {1} then {0}. sEntryTypeChars is indexed at the enum value plus one.
            lTimePart = DateTime.Now.ToString(TimeFormatString) + String.Format(aCulture, " {1} [{0}]: ", sEntryTypeChars[(int)aType + 1], Thread.CurrentThread.ThreadIdName());

            // The header length can change between entries, for example with a different thread
            // name. The indent is rebuilt so it matches the current header width.
            if (String.IsNullOrEmpty(mIndent) || (mIndent.Length != lTimePart.Length))
            {
                mIndent = StringUtils.FillString<char>(' ', lTimePart.Length);
            }
            return lTimePart;
        }
    }

}
