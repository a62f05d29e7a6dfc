// Replacement of the maker's framework (the Expresso scripting engine), written from this project's callers.
using System;
using System.Globalization;

namespace Access
{
    /// <summary>Weak type of an engine value; Undefined for a value nobody set.</summary>
    public enum WeakDataType
    {
        Undefined,
        Integer,
        Float,
        Boolean,
        String,
        Error
    }

    /// <summary>Position of a script character: index in the whole text and zero-based line.</summary>
    public struct TextPosition
    {
        public uint CharIdx;
        public uint LineNumber;
    }
}

namespace Access.Base
{
    /// <summary>A weakly typed engine value (integer, float, boolean, string, error or undefined).</summary>
    public class Variable
    {
        private readonly object mValue;

        public Variable()
        {
            Type = WeakDataType.Undefined;
        }

        public Variable(bool aValue)
        {
            Type = WeakDataType.Boolean;
            mValue = aValue;
        }

        public Variable(int aValue)
        {
            Type = WeakDataType.Integer;
            mValue = aValue;
        }

        internal Variable(WeakDataType aType, object aValue)
        {
            Type = aType;
            mValue = aValue;
        }

        public WeakDataType Type { get; private set; }

        public int AsInteger
        {
            get
            {
                switch (Type)
                {
                    case WeakDataType.Integer: return (int)mValue;
                    case WeakDataType.Boolean: return (bool)mValue ? 1 : 0;
                    case WeakDataType.Float: return (int)(double)mValue;
                    case WeakDataType.String:
                        int lResult;
                        return int.TryParse((string)mValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out lResult) ? lResult : 0;
                    default: return 0;
                }
            }
        }

        public double AsFloat
        {
            get
            {
                switch (Type)
                {
                    case WeakDataType.Float: return (double)mValue;
                    case WeakDataType.String:
                        double lResult;
                        return double.TryParse((string)mValue, NumberStyles.Float, CultureInfo.InvariantCulture, out lResult) ? lResult : 0;
                    default: return AsInteger;
                }
            }
        }

        public bool AsBoolean
        {
            get
            {
                switch (Type)
                {
                    case WeakDataType.Boolean: return (bool)mValue;
                    case WeakDataType.Integer: return (int)mValue != 0;
                    case WeakDataType.Float: return (double)mValue != 0;
                    case WeakDataType.String: return string.Equals((string)mValue, "true", StringComparison.OrdinalIgnoreCase);
                    default: return false;
                }
            }
        }

        public string AsString
        {
            get
            {
                switch (Type)
                {
                    case WeakDataType.Boolean: return (bool)mValue ? "true" : "false";
                    case WeakDataType.Integer: return ((int)mValue).ToString(CultureInfo.InvariantCulture);
                    case WeakDataType.Float: return ((double)mValue).ToString(CultureInfo.InvariantCulture);
                    case WeakDataType.Undefined: return string.Empty;
                    default: return (string)mValue;
                }
            }
        }

        /// <summary>The value as a CLR object (int, double, bool, string), null when undefined.</summary>
        internal object Value
        {
            get { return mValue; }
        }

        internal static Variable FromObject(object aValue)
        {
            if (aValue is bool) return new Variable((bool)aValue);
            if (aValue is int) return new Variable((int)aValue);
            if (aValue is long || aValue is short || aValue is byte || aValue is uint) return new Variable(Convert.ToInt32(aValue, CultureInfo.InvariantCulture));
            if (aValue is double || aValue is float || aValue is decimal) return new Variable(WeakDataType.Float, Convert.ToDouble(aValue, CultureInfo.InvariantCulture));
            if (aValue is string) return new Variable(WeakDataType.String, aValue);
            if (aValue is Variable) return (Variable)aValue;
            return new Variable();
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Type, AsString);
        }
    }
}

namespace Access.Interop.Native
{
    /// <summary>The engine's error channel.</summary>
    public static class Capi
    {
        [ThreadStatic]
        private static string sLastError;

        public static string ArtGetLastError()
        {
            return sLastError ?? string.Empty;
        }

        internal static void SetLastError(string aMessage)
        {
            sLastError = aMessage;
        }
    }
}
