// Replacement of the maker's framework, written from this project's callers.
using Microsoft.Win32;

namespace Elravo.Tools.StaticUtils
{
    public static class GeneralUtils
    {
        /// <summary>The machine's Windows product key data (DigitalProductId), or null when absent.</summary>
        public static byte[] GetWindowsProductKeyData()
        {
            using (RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey key = root.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                return key?.GetValue("DigitalProductId") as byte[];
            }
        }
    }
}
