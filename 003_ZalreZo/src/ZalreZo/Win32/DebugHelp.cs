/*
 * Writes a minidump of the running process through dbghelp into a new file. A failed native call
 * becomes a Win32Exception, and the half-written file is removed on any failure.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace ZalreZo.Win32
{
    /// <summary>
    /// dbghelp functions.
    /// </summary>
    public static class DebugHelp
    {
        // MiniDumpWithDataSegs | MiniDumpWithHandleData | MiniDumpWithThreadInfo
        private const uint cDumpType = 0x0001 | 0x0004 | 0x1000;

        [DllImport("dbghelp.dll", SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr aProcess, uint aProcessId, SafeFileHandle aFile, uint aDumpType,
                                                     IntPtr aExceptionParam, IntPtr aUserStreamParam, IntPtr aCallbackParam);

        /// <summary>
        /// Writes a minidump of the current process to aFilename; throws if that fails (no file is left then).
        /// </summary>
        public static void MiniDumpToFile(string aFilename)
        {
            try
            {
                // FileShare.None keeps other openers off the file while the dump is written.
                using (var lStream = new FileStream(aFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    var lProcess = Process.GetCurrentProcess();

                    // No exception information, user streams or callback are passed; the dump type
                    // constant selects what is included.
                    if (!MiniDumpWriteDump(lProcess.Handle, (uint)lProcess.Id, lStream.SafeFileHandle, cDumpType, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero))
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            catch
            {
                // Deleting here drops a partial dump. The bare throw then passes on the original
                // exception with its stack trace.
                if (File.Exists(aFilename))
                    File.Delete(aFilename);
                throw;
            }
        }
    }
}
