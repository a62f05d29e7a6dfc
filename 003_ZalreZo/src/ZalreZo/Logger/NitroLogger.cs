/*
 * Sends log entries for a named logger to a viewer over plain TCP, UDP or a length-framed TCP
 * stream, and forwards every entry to alternate loggers. The constructor validates the name, may
 * find or start a local viewer process, and connects in the requested mode. If the connection
 * works, it announces a new session. It then may attach a file logger and registers itself in
 * sLoggers, the name map that GetLogger reads under sStaticLock. AddEntry filters entries,
 * InternalAddEntry splits long text, and SendMessage chooses the wire format from mMode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using ZalreZo.StaticUtils;


namespace ZalreZo.Logger
{
	public class NitroLogger
		: Logger
	{
		private const LogMode DEFAULT_LOG_MODE = LogMode.lmUseMultiLineTcp;
		private const string DEFAULT_MACHINE_NAME = "localhost";

		private static object sStaticLock = new object();

		/// <summary>
		/// Holds one logger per name: the first one constructed is kept, and later ones with the
		/// same name are not stored.
		/// </summary>
		private static readonly Dictionary<string, NitroLogger> sLoggers = new Dictionary<string, NitroLogger>();

		public enum LogMode
		{
			lmNone,
			lmUseTcp,
			lmUseUdp,
			lmUseMultiLineTcp
		}

		private static LogMode sDefaultLogMode = DEFAULT_LOG_MODE;
		private static string sDefaultRemoteMachine = DEFAULT_MACHINE_NAME;

		private Process mLogProcess;
		private Socket mLogSocket;
		private UdpClient mUdpClient;
		private LogMode mMode;
		private string mLogName;
		private string mDecoratedLogName;

		public string LogName
		{
			get
			{
				return mLogName;
			}
		}

		public bool IsDisabled { get; set;  }

		public static LogMode DefaultLogMode
		{
			get
			{
				return sDefaultLogMode;
			}
			set
			{
				sDefaultLogMode = value;
			}
		}

		public static string DefaultRemoteMachine
		{
			get
			{
				return sDefaultRemoteMachine;
			}
			set
			{
				sDefaultRemoteMachine = value;
			}
		}

		public bool AddNameForAlternates { get; set; }

		/// <summary>
		/// Set true only by a successful TCP connect or UDP Connect; while it is false, AddEntry
		/// sends nothing to the viewer.
		/// </summary>
		public bool LoggingAvailable { get; private set; }

		public static string FileLogTypes
		{
			get
			{
				return sFileLogTypes;
			}
			set
			{
				sFileLogTypes = value;
			}
		}

		public static bool AutoAttachFileLogger
		{
			get
			{
				return sAutoAttachFileLogger;
			}
			set
			{
				sAutoAttachFileLogger = value;
			}
		}

		/// <summary>
		/// Setting the directory re-runs AttachFileLogger on every registered logger, which
		/// attaches nothing unless AutoAttachFileLogger is already true.
		/// </summary>
		public static string FileLogDir
		{
			get
			{
				return sFileLogDir;
			}
			set
			{
				sFileLogDir = value;

				foreach (var rLogger in sLoggers.Values)
					rLogger.AttachFileLogger();
			}
		}

		private Socket ConnectSocket(string server, int port)
		{
			if (server.ToLower() == DEFAULT_MACHINE_NAME && mLogProcess == null)
			{
				LoggingAvailable = false;
				return null;
			}

		    Socket vSocket = null;
			IPHostEntry vHostEntry = null;

			// Get host related information.
			vHostEntry = Dns.GetHostEntry(server);
			
			// Loop through the AddressList to obtain the supported AddressFamily. This is to avoid
			// an exception that occurs when the host IP Address is not compatible with the address family
			// (typical in the IPv6 case).
			foreach (IPAddress vAddress in vHostEntry.AddressList)
			{
				if (vAddress.AddressFamily == AddressFamily.InterNetwork)
				{
					IPEndPoint vEndPoint = new IPEndPoint(vAddress, port);
					Socket vNewSocket = new Socket(vEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

					try
					{
						vNewSocket.Connect(vEndPoint);
					}
					catch
					{
						LoggingAvailable = false;
					}

					if (vNewSocket.Connected)
					{
						vSocket = vNewSocket;
						LoggingAvailable = true;
						break;
					}
				}
			}

			return vSocket;
		}

		/// <summary>
		/// Searches running processes for the viewer's executable. If none is found, or the search
		/// throws, it starts one and waits for it to reach an input-idle state. It returns null
		/// when starting fails, which later makes ConnectSocket refuse "localhost".
		/// </summary>
		private Process FindOrStartALocalExe()
		{
			Process vProcess = null;

			try
			{
				// try to find a running LogSpy.exe
				var vPs = Process.GetProcessesByName("Logspy");

				foreach (Process p in vPs)
				{
					if (p.MainModule.ModuleName.ToLower().Equals("logspy.exe"))
					{
						vProcess = p;
						break;
					}
				}
			}
			catch
			{
			}

			if (vProcess == null)
			{
				try
				{
					vProcess = new Process();

					vProcess.StartInfo.FileName = "Logspy.exe";
					vProcess.Start();
					vProcess.WaitForInputIdle();

					return vProcess;
				}
				catch (Exception)
				{
				}
			}
			else
				return vProcess;

			return null;
		}

		public NitroLogger(string pLogname)
			: this(pLogname, sDefaultRemoteMachine, sDefaultLogMode)
		{
		}

		public NitroLogger(string pLogName, string pRemoteMachine, LogMode pMode)
		{
			mLogProcess = null;
			mLogName = pLogName;
			// With the nonitro switch, the constructor returns right after building the names: no
			// connection, no file logger and no sLoggers entry. As a result, GetLogger builds a
			// new logger on every call.
			IsDisabled = CommandLineParams.HasSwitch("nonitro");
			// Example: "Db" becomes "Db\r\n--\r\n", the header that AddEntry prefixes for
			// alternate logs.
			mDecoratedLogName = string.Format("{0}\r\n{1}\r\n", LogName, StringUtils.FillString('-', LogName.Length));

			mMode = LogMode.lmNone;

			if (IsDisabled)
				return;

			// A '|' would break the '|'-separated fields of the messages built in SendMessage and
			// OpenNewSession.
			if (pLogName.Contains("|") || System.Text.Encoding.GetEncoding(1252).GetByteCount(pLogName) != pLogName.Length)
				throw new ArgumentException("LogName is not an valid name (only ansi-chars and no '|'");

			// A null machine counts as remote, and each connect attempt below then throws into its
			// catch, leaving lmNone.
			bool vOwnMachine = (pRemoteMachine != null && (pRemoteMachine == DEFAULT_MACHINE_NAME || pRemoteMachine == "127.0.0.1"));

			if (vOwnMachine)
				mLogProcess = FindOrStartALocalExe();

			switch (pMode)
			{
				case LogMode.lmNone:
					mMode = pMode;
					break;
				case LogMode.lmUseTcp:

					try
					{
						mLogSocket = ConnectSocket(pRemoteMachine, 8000);

						if (mLogSocket != null)
						{
							mLogSocket.Blocking = false;
							mMode = LogMode.lmUseTcp;
						}
					}
					catch { }

					break;
				case LogMode.lmUseMultiLineTcp:

					try
					{
						mLogSocket = ConnectSocket(pRemoteMachine, 7999);

						if (mLogSocket != null)
						{
							mLogSocket.Blocking = false;
							mMode = LogMode.lmUseMultiLineTcp;
						}
					}
					catch (Exception)
					{
					}

					break;

				case LogMode.lmUseUdp:

					try
					{
						// UdpClient.Connect only fixes the default remote endpoint, so this mode
						// becomes available without any listener answering.
						mUdpClient = new UdpClient();
						mUdpClient.DontFragment = true;
						mUdpClient.Connect(pRemoteMachine, 8000);

						mMode = LogMode.lmUseUdp;
						LoggingAvailable = true;
					}
					catch { }

					break;
			}

		 if (mMode != LogMode.lmNone)
				OpenNewSession();

			if (!string.IsNullOrEmpty(sFileLogDir))
				AttachFileLogger();

			if (!sLoggers.ContainsKey(pLogName))
			{
				try
				{
					sLoggers.Add(pLogName, this);
				}
				catch { }
			}

		}

		public static NitroLogger GetLogger(string pName)
		{
			return GetLogger(pName, true);
		}

		/// <summary>
		/// Lookup and construction share sStaticLock; the constructor itself adds the new logger to
		/// sLoggers.
		/// </summary>
		public static NitroLogger GetLogger(string pName, bool aForwardToAppLog)
		{
			NitroLogger vLogger;

			lock (sStaticLock)
			{
				if (!sLoggers.TryGetValue(pName, out vLogger))
				{
					vLogger = new NitroLogger(pName);

					if (aForwardToAppLog)
					{
						vLogger.AddTarget(AppLogger);
						vLogger.AddNameForAlternates = true;
					}
				}
			}

			return vLogger;
		}

		/// <summary>
		/// Uses the simple type name, so same-named types in different namespaces share one logger.
		/// </summary>
		public static NitroLogger GetLogger(Type aType)
		{
			return GetLogger(aType.Name);
		}

		public override void Dispose(bool pDisposing)
		{
			if (mLogSocket != null)
			{
				mLogSocket.Close();
				mLogSocket = null;
			}

			base.Dispose(pDisposing);
		}

		private static bool sAutoAttachFileLogger;

		private static string sFileLogDir;

		private static string sFileLogTypes;

		/// <summary>
		/// Builds the file path from the cleaned directory and the logger name. When sFileLogTypes
		/// is set, the file logger is silenced and then gets one level per '|'-separated token.
		/// Each token's first character is found at index j in sEntryTypeChars, which enables
		/// (LogEntryType)(j - 1).
		/// </summary>
		private void AttachFileLogger()
		{
			if (string.IsNullOrEmpty(sFileLogDir) || !sAutoAttachFileLogger)
				return;

			var vLogName = FileUtils.CleanPath(sFileLogDir) + FileUtils.ToFilename(mLogName) + ".log";
			var vLogger = new FileLogger(vLogName, true);

			if (!string.IsNullOrEmpty(sFileLogTypes))
			{
				vLogger.MakeSilent();
				var vLogLevels = sFileLogTypes.Split('|');

				foreach (var s in vLogLevels)
					for (var j = 0; j < sEntryTypeChars.Length; j++)
						if (s.Length >= 1 && sEntryTypeChars[j] == s[0])
						{
							var i = (LogEntryType) (j - 1);
							vLogger.AddLogLevel(i);

							break;
						}
			}

			AddTarget(vLogger);
		}

		/// <summary>
		/// Sends the "1|name" registration before the session's first entry.
		/// </summary>
		private void OpenNewSession()
		{
			SendMessage(string.Format("1|{0}", mLogName));
			Debug(">---------- New Session -----------<");
		}

		/// <summary>
		/// Only lmUseTcp sends CRLF-terminated code page 1252 text. Every other mode takes the
		/// UTF-16 path, which sends nothing in lmNone.
		/// </summary>
		private void SendMessage(string pMessage)
		{
			if (mMode == LogMode.lmUseTcp)
				SendMessageOld(pMessage);
			else
				SendMessageNew(pMessage);
		}

		private void SendMessageOld(string pMessage)
		{
			byte[] vData = System.Text.Encoding.GetEncoding(1252).GetBytes(pMessage + "\r\n");
			SocketError vError;
			
			switch (mMode)
			{
				case LogMode.lmUseTcp:
					try
					{
						mLogSocket.Send(vData, 0, vData.Length, SocketFlags.None, out vError);
					}
					catch (Exception)
					{
					}
					break;
			}
		}

		private void SendMessageNew(string pMessage)
		{
			var vBuffer = System.Text.Encoding.Unicode.GetBytes(pMessage);

			switch (mMode)
			{
				case LogMode.lmUseUdp:

					try
					{
						mUdpClient.Send(vBuffer, vBuffer.Length);
					}
					catch (Exception)
					{
					}

					break;
				case LogMode.lmUseMultiLineTcp:

					try
					{
						SocketError lError;
						int vLen = vBuffer.Length;
						// The header is four fixed bytes followed by the payload length in
						// little-endian order. Example: 10 characters make 20 UTF-16 bytes, giving
						// 1,1,1,1,20,0,0,0 and a 28-byte packet.
						var head = new byte[] {1, 1, 1, 1, (byte) (vLen & 0xff), (byte) ((vLen >> 8) & 0xff), (byte) ((vLen >> 16) & 0xff), (byte) ((vLen >> 24) & 0xff)};

						var vPacket = new byte[8 + vLen];
						Buffer.BlockCopy(head, 0, vPacket, 0, 8);
						Buffer.BlockCopy(vBuffer, 0, vPacket, 8, vLen);
						int vSent = 0;

						// The socket is non-blocking, so a send may take only part of the packet.
						// WouldBlock after a partial send waits in Poll until the socket is
						// writable. Any other error, including WouldBlock before any byte went
						// out, drops the rest.
						while (vSent < vPacket.Length)
						{
							vSent += mLogSocket.Send(vPacket, vSent, vPacket.Length - vSent, SocketFlags.None, out lError);

							if (lError == SocketError.WouldBlock && vSent > 0)
								mLogSocket.Poll(-1, SelectMode.SelectWrite);
							else if (lError != SocketError.Success)
								break;
						}
					}
					catch (Exception)
					{
					}

					break;
			}
	  }

		/// <summary>
		/// Maps the entry type to a numeric code, with 0 for unlisted types. In lmUseTcp, '|' is
		/// replaced so the fields stay intact, and each line becomes its own "2|" message: the
		/// first carries the code and the rest carry -1. For example, Debug "a\r\nb" sends
		/// "2|3|a|name" and then "2|-1|b|name". Other modes send one "M|code|name|text" message
		/// with the line breaks kept.
		/// </summary>
		private void SendMessage(LogEntryType aIcon, string aMessage)
		{
			int vType;

			switch (aIcon)
			{
				case LogEntryType.Fatal:
					vType = 5;
					break;
				case LogEntryType.Error:
					vType = 2;
					break;
				case LogEntryType.Warning:
				case LogEntryType.Canceled:
				case LogEntryType.Attention:
					vType = 1;
					break;
				default:
					vType = 0;
					break;

				case LogEntryType.Debug:
					vType = 3;
					break;
				case LogEntryType.Trace:
					vType = 4;
					break;
			}

			if (mMode == LogMode.lmUseTcp)
			{
				aMessage = aMessage.Replace('|', '\u0081');
				aMessage = aMessage.Replace("\r\n", "\0");
				aMessage = aMessage.Replace('\r', '\0');
				aMessage = aMessage.Replace('\n', '\0');

				String[] messages = aMessage.Split('\0');

				for (int i = 0; i < messages.Length; i++)
				{
					int lType;

					if (i == 0)
						lType = vType;
					else
						lType = -1;

					SendMessageOld(string.Format("2|{0}|{1}|{2}", lType, messages[i], mLogName));
				}
			}
			else
				SendMessageNew(string.Format("M|{0}|{1}|{2}", vType, mLogName, aMessage));
		}

		/// <summary>
		/// Sends the formatted text in chunks of at most 1024 characters, each ending just after
		/// the last '\n' within its first 1024 characters, or cut at 1024 if there is none.
		/// Example: 1500 characters with a '\n' at index 800 go out as 801 and then 699 characters.
		/// If formatting throws, the raw template is sent with each argument appended after " -- ".
		/// </summary>
		protected override void InternalAddEntry(CultureInfo pCi, LogEntryType pIcon, String pMessage, params object[] pParams)
		{
			string tmp;

			try
			{
				tmp = string.Format(pCi, pMessage, pParams);

				while (tmp.Length > 1024)
				{
					int i = 1023;

					for (; i > 0; i--)
					{
						if (tmp[i] == '\n')
						{
							i++;
							break;
						}
					}

					if (i == 0)
						i = 1024;

					SendMessage(pIcon, tmp.Substring(0, i));
					tmp = tmp.Substring(i);
				}

				SendMessage(pIcon, tmp);
			}
			catch (Exception)
			{
				tmp = pMessage;

				if (pParams.Length > 0)
				{
					foreach (object a in pParams)
						tmp += " -- " + a;
				}

				SendMessage(pIcon, tmp);
			}
		}

		/// <summary>
		/// Sends to the viewer only when the logger is enabled, the type passes IsDesiredType and
		/// logging is available. It always forwards to alternate logs, even when disabled. The name
		/// header is prefixed to the unformatted text, so the alternate logs format it with the
		/// same arguments.
		/// </summary>
		public override void AddEntry(CultureInfo pCi, LogEntryType pEntryType, string pText, params object[] pArgs)
		{
			if (!IsDisabled && IsDesiredType(pEntryType) && LoggingAvailable)
				InternalAddEntry(pCi, pEntryType, pText, pArgs);

			if (AddNameForAlternates)
				pText = mDecoratedLogName + pText;

			foreach (ILogger logger in mAlternateLogs)
				logger.AddEntry(pCi, pEntryType, pText, pArgs);
		}
	}
}
