using System;
using System.Globalization;
using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token that represent a color constant.
    /// </summary>
    public class ColorToken : Token
    {
        public ColorToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber) : base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.Color;
        }

        public ColorToken(Tokenizer aTokenizer, IPositionedItem aPosition) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber) { }

        /// <summary>
        /// Parse RGB(ARGB) notation from the given input string and convert the result into the
        /// unsigned int representation of the color.
        /// </summary>
        /// <param name="aText">Color text in RGB or ARGB notation.</param>
        /// <returns>True if parsing/conversion is successful, false if input string cannot be
        /// parsed, or if an error occured while converting into the unsigned int color</returns>
        public bool Parse(string aText)
        {
            // Only 6 or 8 characters are accepted. Any other length returns false and leaves Color
            // unchanged.
            if (aText.Length != 6 && aText.Length != 8)
            {
                return false;
            }

            // Fill the alpha value with full opacity
            if (aText.Length == 6)
            {
                // A full alpha byte is prepended, so "336699" becomes "ff336699", which is
                // 0xFF336699.
                aText = "ff" + aText;
            }

            uint vClrUint = 0;
            // Eight hex digits always fit a uint, so only non-hex characters make this fail. Color
            // is then set to 0.
            var vRes = UInt32.TryParse(aText, NumberStyles.HexNumber, null, out vClrUint);
            Color = vClrUint;
            return vRes;
        }

        /// <summary>
        /// Color of the constant.
        /// </summary>
        public uint Color { get; set; }
    }

}
