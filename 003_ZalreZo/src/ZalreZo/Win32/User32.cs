/*
 * Wraps two user32 calls for window and screen information and converts their native structures
 * into simpler results. GetWindowPlacement reports failure as a Win32Exception, while
 * GetScreenDisplayName falls back to an empty string when user32 or its entry point cannot be
 * found.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalreZo.Win32
{
    /// <summary>
    /// user32 functions.
    /// </summary>
    public static class User32
    {
        /// <summary>
        /// Restored position of a window in screen pixels; ptLowerRight is inclusive.
        /// </summary>
        public struct WINDOWPLACEMENT
        {
            public Point ptUpperLeft;
            public Point ptLowerRight;
        }

        /// <summary>
        /// Field order and int sizes must match the native rectangle layout, because the structure
        /// is marshalled by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect
        {
            public int Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeWindowPlacement
        {
            public int length;
            public int flags;
            public int showCmd;
            public Point ptMinPosition;
            public Point ptMaxPosition;
            public NativeRect rcNormalPosition;
        }

        /// <summary>
        /// The Unicode char set and the fixed string sizes give the buffer layout that
        /// EnumDisplayDevicesW fills; changing a SizeConst shifts every following field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DisplayDevice
        {
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowPlacement", SetLastError = true)]
        private static extern bool NativeGetWindowPlacement(IntPtr aHwnd, ref NativeWindowPlacement aPlacement);

        [DllImport("user32.dll", EntryPoint = "EnumDisplayDevicesW", CharSet = CharSet.Unicode)]
        private static extern bool EnumDisplayDevices(string aDevice, uint aDevNum, ref DisplayDevice aDisplayDevice, uint aFlags);

        /// <summary>
        /// Placement of the window; throws a Win32Exception if the window is not valid.
        /// </summary>
        public static WINDOWPLACEMENT GetWindowPlacement(IntPtr aHwnd)
        {
            var lNative = new NativeWindowPlacement();
            // The native call expects length to hold the structure's size before it fills the rest
            // in.
            lNative.length = Marshal.SizeOf(typeof(NativeWindowPlacement));

            if (!NativeGetWindowPlacement(aHwnd, ref lNative))
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());

            var lRect = lNative.rcNormalPosition;
            // The native right and bottom edges are exclusive, so one is subtracted: Left 100 and
            // Right 900 give ptLowerRight.X 899 for a window 800 pixels wide.
            return new WINDOWPLACEMENT { ptUpperLeft = new Point(lRect.Left, lRect.Top), ptLowerRight = new Point(lRect.Right - 1, lRect.Bottom - 1) };
        }

        /// <summary>
        /// Name of the monitor shown on the screen; empty if unknown or there is no user32.
        /// </summary>
        public static string GetScreenDisplayName(Screen aScreen)
        {
            try
            {
                var lDevice = new DisplayDevice();
                // cb must hold the structure size before the call, as length does above.
                lDevice.cb = Marshal.SizeOf(typeof(DisplayDevice));

                // Index 0 asks for the first device under the screen's device name. A false result
                // and a null DeviceString both give an empty string.
                return EnumDisplayDevices(aScreen.DeviceName, 0, ref lDevice, 0) ? lDevice.DeviceString ?? string.Empty : string.Empty;
            }
            catch (Exception lEx) when (lEx is DllNotFoundException || lEx is EntryPointNotFoundException)
            {
                return string.Empty;
            }
        }
    }
}
