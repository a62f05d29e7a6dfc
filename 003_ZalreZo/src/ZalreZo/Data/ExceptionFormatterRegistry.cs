/*
 * Turns an exception and its InnerException chain into text built as a StringTreeNode tree.
 * Formatters are kept per exception type, and FormatExceptionChain asks the registry for a
 * formatter for each exception's runtime type, then appends the returned node under a supplied
 * root. BuildSimpleDump and BuildDevDump create that root around a formatted heading; the
 * developer variant also records environment entries and requests full detail from every
 * formatter. Formatters added through RegisterFormatter are used by every later chain walk.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using ZalreZo.Exceptions;
using ZalreZo.Manifests;
using ZalreZo.StaticUtils;
using ZalreZo.Win32;

namespace ZalreZo.Data
{
    public static class ExceptionFormatterRegistry
    {
        /// <summary>
        /// Returns the node for a single exception; returning null leaves that exception out of the
        /// chain. The flag selects developer detail.
        /// </summary>
        public delegate StringTreeNode ExceptionFormatter(Exception pException, bool aIncludeDevDetails) ;

        /// <summary>
        /// Shared by all callers; assigning through the indexer means a later registration for the
        /// same type replaces the earlier formatter.
        /// </summary>
        private static readonly TypeMatchingDictionary<ExceptionFormatter> sExceptionFormatters =
            new TypeMatchingDictionary<ExceptionFormatter>();

        /// <summary>
        /// Runs before any member is used, so the three built-in formatters exist before a custom
        /// registration can replace one of them.
        /// </summary>
        static ExceptionFormatterRegistry()
        {
            RegisterFormatter(typeof (Exception), DefaultExceptionFormatter);
            RegisterFormatter(typeof (BaseException), BaseExceptionFormatter);
            RegisterFormatter(typeof (ReflectionTypeLoadException), ReflectTypeLoadFormatter);
        }

        /// <summary>
        /// Rejects non-Exception types, including null (IsAssignableFrom returns false), by
        /// throwing a plain Exception.
        /// </summary>
        public static void RegisterFormatter(Type pExceptionType, ExceptionFormatter pFormatter)
        {
            if (typeof (Exception).IsAssignableFrom(pExceptionType))
            {
                sExceptionFormatters[pExceptionType] = pFormatter;
            }
            else
            {
                throw new Exception("Need a Exception derived class");
            }
        }

        /// <summary>
        /// Visits the outer exception first and then each inner one, appending nodes to
        /// pRoot.Childs in that order. A null pException adds nothing. An exception with no
        /// formatter, or whose formatter returns null, is skipped, but the walk still continues to
        /// its inner exception.
        /// </summary>
        public static void FormatExceptionChain(Exception pException, StringTreeNode pRoot, bool aIncludeDevDetails)
        {
            var lNode = pException;
            while (lNode != null)
            {
                var lFormatter = sExceptionFormatters.GetBestMatch(lNode.GetType());
                if (lFormatter != null)
                {
                    var lStep = lFormatter(lNode, aIncludeDevDetails);
                    if (lStep != null)
                    {
                        pRoot.Childs.Add(lStep);
                    }
                }
                lNode = lNode.InnerException;
            }
        }

        /// <summary>
        /// In developer mode Details holds ToString(), which includes the stack trace and inner
        /// exceptions. Otherwise it holds only Message.
        /// </summary>
        public static StringTreeNode DefaultExceptionFormatter(Exception pException, bool aIncludeDevDetails)
        {
            var lStep = new StringTreeNode(pException.GetType().Name);
            lStep.Sorted = true;

            lStep.AddTextEntry("Source", pException.Source);
            lStep.Details = aIncludeDevDetails ? pException.ToString() : pException.Message;
            return lStep;
        }

        /// <summary>
        /// Details always holds the full ToString(), whatever the flag. Each non-null loader
        /// exception is formatted as its own chain beneath this node.
        /// </summary>
        public static StringTreeNode ReflectTypeLoadFormatter(Exception aException, bool aIncludeDevDetails)
        {
            var lStep = new StringTreeNode();

            try
            {
#pragma warning disable 168
                var lEx = aException as ReflectionTypeLoadException;
#pragma warning restore 168

                lStep.Text = lEx.GetType().Name;
                lStep.Details = lEx.ToString();
                var lMissedClasses = 0;

                for (var i = 0; i < lEx.LoaderExceptions.Length; i++)
                {
                    if (lEx.LoaderExceptions[i] != null)
                    {
                        FormatExceptionChain(lEx.LoaderExceptions[i], lStep, aIncludeDevDetails);
                    }

                    // Types is read at the same index as LoaderExceptions. With two loader
                    // exceptions and Types [SomeType, null], TypeLoadErrors becomes "1".
                    if (lEx.Types[i] == null)
                    {
                        ++lMissedClasses;
                    }
                }
                lStep.AddTextEntry("TypeLoadErrors", "" + lMissedClasses);
            }
            catch (Exception lError)
            {
                lStep.Text = "Failed to format exception";
                lStep.Details = lError.ToString();
            }
            return lStep;
        }

        /// <summary>
        /// Without developer details the node holds only Message. With them it adds the source, the
        /// pattern, and each argument rendered by index.
        /// </summary>
        public static StringTreeNode BaseExceptionFormatter(Exception pException, bool aIncludeDevDetails)
        {
            var lStep = new StringTreeNode();
            lStep.Text = pException.Message;
            if (aIncludeDevDetails)
            {
                try
                {
#pragma warning disable 168
                    var lException = pException as BaseException;
#pragma warning restore 168

                    lStep.Details = pException.ToString();
                    lStep.Sorted = true;

                    lStep.AddTextEntry("Source", pException.Source);

                    lStep.AddTextEntry("DeveloperDetails", lException.Details);
                    lStep.AddTextEntry("MessagePattern", lException.MessagePattern);

                    var lArgs = lException.Args;
                    lStep.AddTextEntry("ArgumentCount", String.Empty + lArgs.Length);
                    // With Args {5, null} this adds ArgumentCount "2", Arg0 "5 (Type: Int32)" and
                    // Arg1 "<null>".
                    for (var i = 0; i < lArgs.Length; i++)
                    {
                        var lArg = lArgs[i];
                        if (lArg == null)
                        {
                            lStep.AddTextEntry(String.Format("Arg{0}", i), String.Format("<null>"));
                        }
                        else
                        {
                            lStep.AddTextEntry(String.Format("Arg{0}", i), String.Format("{0} (Type: {1})",
                                                                                         lArgs[i].ToString(),
                                                                                         lArgs[i].GetType().Name));
                        }
                    }

                    lStep.AddTextEntry("Log", lException.Log);
                }
                catch (Exception)
                {
                    lStep.Text = "Failed to format exception";
                }
            }

            return lStep;
        }

        /// <summary>
        /// Chooses the developer or simple layout; aText and aArgs are passed through unchanged.
        /// </summary>
        public static string BuildDump(Exception aException, string aText, bool aDevDetails, params object[] aArgs)
        {
            if (aDevDetails)
            {
                return BuildDevDump(aException, aText, aArgs);
            }
            return BuildSimpleDump(aException, aText, aArgs);
        }

        public static string BuildSimpleDump(Exception aException, string aText, params object[] aArgs)
        {
            return BuildSimpleDump(aException, false, aText, aArgs);
        }

        /// <summary>
        /// The root text is aText formatted with aArgs, falling back to a fixed heading when aText
        /// is null. If collapsing is requested and the chain produced exactly one node, only that
        /// heading is returned and the node's content is dropped.
        /// </summary>
        public static string BuildSimpleDump(Exception aException, bool aCollapseString, string aText, params object[] aArgs)
        {
            var lRoot = new StringTreeNode(string.Format(aText ?? "Exception catched", aArgs));
            FormatExceptionChain(aException, lRoot, false);
            if (aCollapseString && (lRoot.Childs.Count == 1))
            {
                return lRoot.Text;
            }
            
            return StringTreeNode.GetTreeText(lRoot);
        }

        /// <summary>
        /// The formatted heading is not part of the tree. It is placed above the tree text, which
        /// is rooted at the application's display name (or the startup application name when no
        /// manifest instance exists).
        /// </summary>
        public static string BuildDevDump(Exception aException, string aText, params object[] aArgs)
        {
            aText = string.Format(aText ?? "Exception catched", aArgs);

            var lApplication = ApplicationManifest.Instance;
            var lApplicationDisplayName = (lApplication != null) ? lApplication.DisplayName : FileUtils.GetStartupApplicationName();

            var lRoot = new StringTreeNode(lApplicationDisplayName);
            lRoot.AddTextEntry("Username", Environment.UserName);
            lRoot.AddTextEntry("MachineName", Environment.MachineName);
            lRoot.AddTextEntry("OS", Environment.OSVersion.VersionString);
            // The "s" format gives a sortable local timestamp such as 2000-01-31T13:45:00.
            lRoot.AddTextEntry("Time", DateTime.Now.ToString("s"));
            lRoot.AddTextEntry("Debug-Build", ApplicationManifest.Instance != null ? ApplicationManifest.Instance.IsDebugBuild.ToString() : "<unknown>");
            // A pointer size of 8 bytes means the process runs as a 64-bit build.
            lRoot.AddTextEntry("64-Bit build", (Marshal.SizeOf(typeof(IntPtr)) == 8).ToString());
            lRoot.AddTextEntry("64-Bit system", (Kernel32.Is64BitOperatingSystem().ToString()));
            lRoot.AddTextEntry("ThreadName", StringUtils.ThreadIdName( Thread.CurrentThread ) );

            var lExceptionRoot = new StringTreeNode("Exception", "");
            lRoot.Childs.Add(lExceptionRoot);
            // The chain goes under its own "Exception" node, so it stays apart from the
            // environment entries.
            FormatExceptionChain(aException, lExceptionRoot, true);

            // An empty heading yields only the tree text, with no separator line.
            if (aText.Length > 0)
            {
                aText += "\r\n\r\n" + "--------------------" + "\r\n";
            }
            aText += StringTreeNode.GetTreeText(lRoot);

            return aText;
        }
    }
}
