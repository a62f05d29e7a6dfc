using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZalreZo
{
    /// <summary>
    /// Switches of the program: "-name" or "/name", optionally followed by a value (the next argument that is no switch).
    /// Names are given without the prefix and match case-insensitively.
    /// </summary>
    public static class CommandLineParams
    {
        /// <summary>
        /// Never null, and SetParameters drops null entries, so IsSwitch and AsString need no null
        /// checks.
        /// </summary>
        private static string[] sParams = new string[0];

        /// <summary>
        /// True once parameters have been set.
        /// </summary>
        public static bool ParamtersSet { get; private set; }

        public static void SetParameters(string[] aArgs)
        {
            sParams = (aArgs ?? new string[0]).Where(a => a != null).ToArray();
            ParamtersSet = true;
        }

        /// <summary>
        /// Sets the combined switch list (cfg file and command line).
        /// </summary>
        public static void SetParameters(List<string> aArgs)
        {
            SetParameters(aArgs == null ? null : aArgs.ToArray());
        }

        public static bool HasSwitch(string aName)
        {
            return IndexOfSwitch(aName) >= 0;
        }

        /// <summary>
        /// Value of the switch or null if the switch or its value is missing.
        /// </summary>
        public static string GetSwitchValue(string aName)
        {
            var lParams = sParams;
            var lIndex = IndexOfSwitch(aName);

            // Example: for "-port 80 -v", "port" gives "80" and "v" gives null, since nothing
            // follows it.
            if (lIndex < 0 || lIndex + 1 >= lParams.Length || IsSwitch(lParams[lIndex + 1]))
                return null;

            return lParams[lIndex + 1];
        }

        public static string GetSwitchValue(string aName, string aDefault)
        {
            return GetSwitchValue(aName) ?? aDefault;
        }

        public static int GetSwitchValueInt(string aName, int aDefault)
        {
            int lValue;
            // TryParse fails on null, so a missing switch or value gives aDefault. "1,000" is
            // rejected under NumberStyles.Integer.
            return int.TryParse(GetSwitchValue(aName), NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue) ? lValue : aDefault;
        }

        public static double GetSwitchValueDouble(string aName, double aDefault)
        {
            double lValue;
            // With invariant culture, "1.5" parses, while "1,5" fails and gives aDefault.
            return double.TryParse(GetSwitchValue(aName), NumberStyles.Float, CultureInfo.InvariantCulture, out lValue) ? lValue : aDefault;
        }

        /// <summary>
        /// All parameters as one line (parameters with spaces quoted).
        /// </summary>
        public static string AsString()
        {
            // Example: the parameters -path and C:\My Dir give -path "C:\My Dir".
            return string.Join(" ", sParams.Select(p => p.IndexOf(' ') >= 0 ? "\"" + p + "\"" : p));
        }

        private static int IndexOfSwitch(string aName)
        {
            var lParams = sParams;

            // A null or empty name matches nothing. Only the first occurrence counts, and
            // Substring(1) drops the '-' or '/' prefix.
            if (!string.IsNullOrEmpty(aName))
                for (var i = 0; i < lParams.Length; i++)
                    if (IsSwitch(lParams[i]) && string.Equals(lParams[i].Substring(1), aName, StringComparison.OrdinalIgnoreCase))
                        return i;

            return -1;
        }

        /// <summary>
        /// A switch is '-' or '/' followed by a name (a letter, then letters, digits, '.', '_' or '-'),
        /// so negative numbers and paths are values.
        /// </summary>
        private static bool IsSwitch(string aParam)
        {
            // Example: "-5", "-1.5" and "/usr/bin" are values, while "-v" and "/log-level" are
            // switches.
            if (aParam.Length < 2 || (aParam[0] != '-' && aParam[0] != '/') || !char.IsLetter(aParam[1]))
                return false;

            for (var i = 2; i < aParam.Length; i++)
                if (!char.IsLetterOrDigit(aParam[i]) && aParam[i] != '.' && aParam[i] != '_' && aParam[i] != '-')
                    return false;

            return true;
        }
    }
}
