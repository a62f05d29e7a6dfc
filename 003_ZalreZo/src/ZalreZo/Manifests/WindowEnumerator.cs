using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ZalreZo.Manifests
{
    /// <summary>
    /// Lists the top windows of this process (crash screenshots).
    /// </summary>
    public class WindowEnumerator
    {
        public IEnumerable<IntPtr> GetWindowHandles()
        {
            IntPtr lHandle = Process.GetCurrentProcess().MainWindowHandle;
            return lHandle == IntPtr.Zero ? new IntPtr[0] : new[] { lHandle };
        }
    }
}
