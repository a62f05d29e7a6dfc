using System;
using System.Runtime.InteropServices;

namespace ZalreZo.Win32
{
    /// <summary>
    /// kernel32 functions. Where a missing kernel32 (Mono on Linux) would stop the start, the wrapper reports failure.
    /// </summary>
    public static class Kernel32
    {
        /// <summary>
        /// Signature of a native function without parameters and result.
        /// </summary>
        public delegate void CallParameterLessMethod();

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;

            public MEMORYSTATUSEX()
            {
                dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "AttachConsole", SetLastError = true)]
        private static extern bool NativeAttachConsole(int aProcessId);

        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandleW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr NativeGetModuleHandle(string aModuleName);

        [DllImport("kernel32.dll", EntryPoint = "GlobalMemoryStatusEx", SetLastError = true)]
        private static extern bool NativeGlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX aBuffer);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool IsWow64Process(IntPtr aProcess, out bool aIsWow64);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr aModule, string aProcName);

        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr LoadLibrary(string aFileName);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr aModule);

        /// <summary>
        /// Attaches to the console of a process (-1: the parent). False if that fails or there is no kernel32.
        /// </summary>
        public static bool AttachConsole(int aProcessId)
        {
            try
            {
                return NativeAttachConsole(aProcessId);
            }
            catch (Exception lEx) when (IsMissingApi(lEx))
            {
                return false;
            }
        }

        /// <summary>
        /// Handle of a module loaded in this process; IntPtr.Zero if it is not loaded or there is no kernel32.
        /// </summary>
        public static IntPtr GetModuleHandle(string aModuleName)
        {
            try
            {
                return NativeGetModuleHandle(aModuleName);
            }
            catch (Exception lEx) when (IsMissingApi(lEx))
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Fills aBuffer with the memory status; false if that fails or there is no kernel32.
        /// </summary>
        public static bool GlobalMemoryStatusEx(MEMORYSTATUSEX aBuffer)
        {
            try
            {
                return NativeGlobalMemoryStatusEx(aBuffer);
            }
            catch (Exception lEx) when (IsMissingApi(lEx))
            {
                return false;
            }
        }

        /// <summary>
        /// True on a 64-bit Windows (also for a 32-bit process under WOW64); without kernel32 the runtime decides.
        /// </summary>
        public static bool Is64BitOperatingSystem()
        {
            if (IntPtr.Size == 8)
                return true;

            try
            {
                bool lIsWow64;
                return IsWow64Process(GetCurrentProcess(), out lIsWow64) && lIsWow64;
            }
            catch (Exception lEx) when (IsMissingApi(lEx))
            {
                return Environment.Is64BitOperatingSystem;
            }
        }

        private static bool IsMissingApi(Exception aException)
        {
            return aException is DllNotFoundException || aException is EntryPointNotFoundException;
        }
    }
}
