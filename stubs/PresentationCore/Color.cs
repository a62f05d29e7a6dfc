// Plain stand-in for WPF's PresentationCore at run time under Mono: the sRGB colour value type and the named colours the code reads.
namespace System.Windows.Media
{
    /// <summary>
    /// Only the four sRGB bytes; WPF's Color also has the scRGB float channels ScA to ScB, absent
    /// here.
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        private byte mA;
        private byte mR;
        private byte mG;
        private byte mB;

        public byte A { get { return mA; } set { mA = value; } }
        public byte R { get { return mR; } set { mR = value; } }
        public byte G { get { return mG; } set { mG = value; } }
        public byte B { get { return mB; } set { mB = value; } }

        public static Color FromArgb(byte aA, byte aR, byte aG, byte aB)
        {
            return new Color { mA = aA, mR = aR, mG = aG, mB = aB };
        }

        public static Color FromRgb(byte aR, byte aG, byte aB)
        {
            return FromArgb(255, aR, aG, aB);
        }

        public bool Equals(Color aOther)
        {
            return mA == aOther.mA && mR == aOther.mR && mG == aOther.mG && mB == aOther.mB;
        }

        public override bool Equals(object aOther)
        {
            return aOther is Color && Equals((Color)aOther);
        }

        public static bool Equals(Color aLeft, Color aRight)
        {
            return aLeft.Equals(aRight);
        }

        public static bool operator ==(Color aLeft, Color aRight)
        {
            return aLeft.Equals(aRight);
        }

        public static bool operator !=(Color aLeft, Color aRight)
        {
            return !aLeft.Equals(aRight);
        }

        public override int GetHashCode()
        {
            return (mA << 24) | (mR << 16) | (mG << 8) | mB;
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", mA, mR, mG, mB);
        }
    }

    /// <summary>
    /// Only White exists here; WPF's Colors names many more.
    /// </summary>
    public static class Colors
    {
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
    }
}
