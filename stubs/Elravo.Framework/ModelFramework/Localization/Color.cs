// Replacement of the maker's framework, written from this project's callers.
using MediaColor = System.Windows.Media.Color;

namespace Elravo.ModelFramework.Types
{
    /// <summary>Mutable RGBA colour of the models, components 0..1.</summary>
    public class Color
    {
        public Color()
        {
        }

        public Color(Color aOther)
        {
            if (aOther != null)
            {
                Red = aOther.Red;
                Green = aOther.Green;
                Blue = aOther.Blue;
                Alpha = aOther.Alpha;
            }
        }

        public Color(MediaColor aColor)
            : this(aColor.R / 255f, aColor.G / 255f, aColor.B / 255f, aColor.A / 255f)
        {
        }

        /// <summary>From 0xAARRGGBB.</summary>
        public Color(uint aArgb)
            : this(((aArgb >> 16) & 0xFF) / 255f, ((aArgb >> 8) & 0xFF) / 255f, (aArgb & 0xFF) / 255f, (aArgb >> 24) / 255f)
        {
        }

        public Color(float aRed, float aGreen, float aBlue, float aAlpha)
        {
            Red = aRed;
            Green = aGreen;
            Blue = aBlue;
            Alpha = aAlpha;
        }

        public float Red { get; set; }
        public float Green { get; set; }
        public float Blue { get; set; }
        public float Alpha { get; set; }

        /// <summary>True if the RGB parts match at 8 bits (alpha ignored).</summary>
        public bool IsSameColor(Color aOther)
        {
            return aOther != null && (ToArgb() & 0xFFFFFF) == (aOther.ToArgb() & 0xFFFFFF);
        }

        public override bool Equals(object aOther)
        {
            Color other = aOther as Color;
            return other != null && ToArgb() == other.ToArgb();
        }

        public override int GetHashCode()
        {
            return (int)ToArgb();
        }

        private uint ToArgb()
        {
            return ((uint)ToByte(Alpha) << 24) | ((uint)ToByte(Red) << 16) | ((uint)ToByte(Green) << 8) | ToByte(Blue);
        }

        public override string ToString()
        {
            return "#" + ToArgb().ToString("X8");
        }

        private static byte ToByte(float aValue)
        {
            return (byte)System.Math.Round(System.Math.Max(0f, System.Math.Min(1f, aValue)) * 255f);
        }
    }
}
