/*
 * Reads registry values under a root key and sub-key path, turning a missing key, a missing value
 * or any exception into null or a caller-given default. GetRegistryObject opens the sub-key, reads
 * one value and closes the key, and the string, bool, int and byte-array overloads of
 * GetRegistryValue build on it. GetRegistryObjectEx works through OpenSubKeyEx, which reopens the
 * parent's native handle in a chosen 32- or 64-bit registry view.
 */
#region using

using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

#endregion

namespace ZalreZo.StaticUtils
{
    public static class RegistryUtils
    {
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        private static extern int RegOpenKeyEx(IntPtr hKey, string subKey, int ulOptions, int samDesired,
                                               out int phkResult);

        /// <summary>
        /// Returns null both when the path does not exist and when opening or reading throws, so
        /// callers cannot tell the two apart; an absent value name also yields null.
        /// </summary>
        public static object GetRegistryObject(RegistryKey aRootKey, string aSubKeyPath, string aValueName)
        {
            try
            {
                RegistryKey parsePath = aRootKey.OpenSubKey(aSubKeyPath);
                if (parsePath != null)
                {
                    object o = parsePath.GetValue(aValueName);
                    parsePath.Close();
                    return o;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same contract as GetRegistryObject, except that aOptions selects the 32- or 64-bit view
        /// the path is resolved in.
        /// </summary>
        public static object GetRegistryObjectEx(RegistryKey aRootKey, string aSubKeyPath, string aValueName,
                                                 RegWow64Options aOptions)
        {
            try
            {
                RegistryKey parsePath = OpenSubKeyEx(aRootKey, aSubKeyPath, false, aOptions);
                if (parsePath != null)
                {
                    object o = parsePath.GetValue(aValueName);
                    parsePath.Close();
                    return o;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string GetRegistryValue(RegistryKey aRootKey, string aSubKeyPath, string aValueName, string aDefault)
        {
            // Expands environment variables by default, so a stored "%TEMP%\logs" comes back with
            // the real temp folder in place.
            return GetRegistryValue(aRootKey, aSubKeyPath, aValueName, aDefault, true);
        }

        public static string GetRegistryValue(RegistryKey aRootKey, string aSubKeyPath, string aValueName,
                                              string aDefault, bool aExpandEnvironment)
        {
            object @object = GetRegistryObject(aRootKey, aSubKeyPath, aValueName);
            // A missing key or value, or any read error, returns aDefault as given, without
            // expansion.
            if (@object == null)
            {
                return aDefault;
            }
            // Non-string values become text here, so a DWORD 5 becomes "5".
            string s = @object.ToString();
            if (aExpandEnvironment)
            {
                s = Environment.ExpandEnvironmentVariables(s);
            }
            return s;
        }

        public static bool GetRegistryValue(RegistryKey aRootKey, string aSubKeyPath, string aValueName, bool aDefault)
        {
            try
            {
                // A missing value falls back to aDefault before conversion. A DWORD 0 gives false
                // and 1 gives true, and a string "True" parses, while text such as "yes" throws
                // and returns aDefault.
                return Convert.ToBoolean(GetRegistryObject(aRootKey, aSubKeyPath, aValueName) ?? aDefault);
            }
            catch (Exception)
            {
                return aDefault;
            }
        }

        public static int GetRegistryValue(RegistryKey aRootKey, string aSubKeyPath, string aValueName, int aDefault)
        {
            try
            {
                // Goes through the string overload with expansion off, then parses: a DWORD 42
                // becomes "42" and then 42. Non-numeric or out-of-range text ends in aDefault.
                return Convert.ToInt32(GetRegistryValue(aRootKey, aSubKeyPath, aValueName, aDefault.ToString(), false));
            }
            catch (Exception)
            {
                return aDefault;
            }
        }

        public static byte[] GetRegistryValue(RegistryKey aRootKey, string aSubKeyPath, string aValueName)
        {
            object @object = GetRegistryObject(aRootKey, aSubKeyPath, aValueName);
            // Only binary values survive the as-cast; strings, numbers and missing values all give
            // null.
            return @object as byte[];
        }

        public static RegistryKey OpenSubKeyEx(RegistryKey parentKey, string subKeyName, bool writable,
                                               RegWow64Options options)
        {
            // A null parent, or one whose native handle is zero, returns null instead of throwing.
            if (((parentKey == null) || (GetRegistryKeyHandle(parentKey) == IntPtr.Zero)))
            {
                return null;
            }
            // The wrapper is built with ownsHandle false, so the parent's handle is not closed
            // through this view. RegWow64Options 0, 0x100 and 0x200 equal RegistryView Default,
            // Registry64 and Registry32, so the cast picks the matching view.
            RegistryKey view = RegistryKey.FromHandle(new SafeRegistryHandle(GetRegistryKeyHandle(parentKey), false), (RegistryView) options);
            return view.OpenSubKey(subKeyName, writable);
        }

        private static IntPtr GetRegistryKeyHandle(RegistryKey aRegistryKey)
        {
            Type type = typeof (RegistryKey);
            // Reads RegistryKey's non-public instance field "hkey" by reflection and returns the
            // raw pointer inside its SafeHandle; the parent key must stay open while that pointer
            // is in use.
            FieldInfo field = type.GetField("hkey", BindingFlags.NonPublic | BindingFlags.Instance);
            SafeHandle safeRegistryHandle = (SafeHandle) field.GetValue(aRegistryKey);
            return safeRegistryHandle.DangerousGetHandle();
        }

        private static RegistryKey PointerToRegistryKey(IntPtr hKey, bool aWritable, bool aOwnsHandle)
        {
            //Gets the safe handle
            SafeRegistryHandle srHandle = new SafeRegistryHandle(hKey, aOwnsHandle);
            //Retrieve the type of the internal(internal in .Net Framework 1.x
            //and private in upper Frameworks like 2.0, 3.0, and 3.5) class Microsoft.Win32.SafeHandles.SafeRegistryHandle 
            //which extends Microsoft.Win32.SafeHandleZeroOrMinusOneIsInvalid abstract type
            Type SafeRegHandleType =
                typeof (SafeHandleZeroOrMinusOneIsInvalid).Assembly.GetType("Microsoft.Win32.SafeHandles.SafeRegistryHandle");
            //Prepare special binding rules for searching a constructor
            //equals to the Microsoft.Win32.SafeHandles.SafeRegistryHandle(System.IntPtr, System.Boolean) prototype
            Type[] paramArray = new Type[] {typeof (IntPtr), typeof (Boolean)};
            BindingFlags flag = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            //Search a constructor of the proper type with given params 
            ConstructorInfo constructorInfo = SafeRegHandleType.GetConstructor(flag, null, paramArray, null);
            //Invoke the constructor to create an object of the type Microsoft.Win32.SafeHandles.SafeRegistryHandle
            object safeRegPtr = constructorInfo.Invoke(new object[] {hKey, aOwnsHandle});
            //Create a storage for the Microsoft.Win32.RegistryKey type
            Type registryKeyType = typeof (Microsoft.Win32.RegistryKey);
            //Prepare special binding rules for searching a constructor
            //equals to the Microsoft.Win32.RegistryKey(Microsoft.Win32.SafeHandles.SafeRegistryHandle, System.Boolean) prototype
            Type[] regKeyParams = new Type[] {SafeRegHandleType, typeof (Boolean)};
            //Search a constructor
            constructorInfo = registryKeyType.GetConstructor(flag, null, regKeyParams, null);
            //Call the found constructor (like new RegistryKey(...))
            RegistryKey regKey = (RegistryKey) constructorInfo.Invoke(new object[] {safeRegPtr, aWritable});
            return regKey;
        }

        #region Nested type: RegWow64Options

        /// <summary>
        /// The values equal the RegistryView members, which OpenSubKeyEx relies on when it casts.
        /// </summary>
        public enum RegWow64Options
        {
            None = 0,
            KEY_WOW64_64KEY = 0x0100,
            KEY_WOW64_32KEY = 0x0200
        }

        #endregion

        private enum RegistryRights
        {
            ReadKey = 131097,
            WriteKey = 131078
        }
    }
}
