// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

        /// <summary>Version of the entry assembly, "major.minor.build".</summary>
        public static string GetAppVersionString()
        {
            Version vVersion = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
            return vVersion.ToString(3);
        }

        /// <summary>The types of an assembly that load.</summary>
        internal static IEnumerable<Type> GetLoadableTypes(Assembly aAssembly)
        {
            try
            {
                return aAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException vException)
            {
                return vException.Types.Where(aT => aT != null);
            }
        }
    }
}
