/*
 * Draws a 13-digit EAN code as bars, with optional digits, into a 24-bit bitmap. RenderToImage
 * sizes the image from millimetres or pixels and the DPI. It then builds a signed list of module
 * widths through AppendSegment, where negative entries are painted black and positive ones white.
 * CalculateCodeFont picks a font that fits one digit's width. The font and brushes are held in
 * fields only during one RenderToImage call, which disposes them before returning.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;


namespace ZalreZo.Data
{
	public class EanCode
	{
		/// <summary>
		/// Row n holds the four bar and space widths, in modules, for digit n. Every row sums to
		/// seven, which the text layout relies on when it steps seven modules per digit.
		/// </summary>
		private static readonly int[][] sSegmentWidth =
			new []{
					new []{3, 2, 1, 1},	// 0
					new []{2, 2, 2, 1},	// 1
					new []{2, 1, 2, 2},	// 2
					new []{1, 4, 1, 1},	// 3
					new []{1, 1, 3, 2},	// 4
					new []{1, 2, 3, 1},	// 5
					new []{1, 1, 1, 4},	// 6
					new []{1, 3, 1, 2},	// 7
					new []{1, 2, 1, 3},	// 8
					new []{3, 1, 1, 2}	// 9
				  };

		/// <summary>
		/// Indexed by the first code digit. A '1' at position i-1 makes AppendSegment reverse the
		/// widths of left-half digit i; only the first six characters are ever read.
		/// </summary>
		private static readonly string[] sParityEncoding =
			new[]{"000000000000",
				  "001011000000",
				  "001101000000",
				  "001110000000",
				  "010011000000",
				  "011001000000",
				  "011100000000",
				  "010101000000",
				  "010110000000",
				  "011010000000"
				};

		private static readonly int[] sSync1 = new []{1, 1, 1, 1};
		private static readonly int[] sSync2 = new []{1, 1, 1, 1, 1};
		/// <summary>
		/// Total modules: 4 + 6*7 + 5 + 6*7 + 4 = 97.
		/// </summary>
		private const int sNumberOfLines = 97;
		/// <summary>
		/// Total entries: 4 + 6*4 + 5 + 6*4 + 4 = 61, exactly what the AppendSegment calls fill.
		/// </summary>
		private const int sWidthList = 61;

		private SizeMode mSizeMode;
		private int mDpi;
		private int mRequestedWidthInMm, mRequestedWidthInPixel;
		private int mWidthInPixels, mWidthInMm;
		private int mHeightInMm, mHeightInPixels;
		private bool mShowCode;
		private string mCode;
		private FontFamily mFontFamily;
		private FontStyle mFontStyle;

		public SizeMode SizeMode
		{
			get
			{
				return mSizeMode;
			}
			set
			{
				mSizeMode = value;
			}
		}

		public int Dpi
		{
			get
			{
				return mDpi;
			}
			set
			{
				mDpi = value;
			}
		}

		public int RequestedWidthInMm
		{
			get
			{
				return mRequestedWidthInMm;
			}
			set
			{
				mRequestedWidthInMm = value;
			}
		}

		public int RequestedWidthInPixel
		{
			get
			{
				return mRequestedWidthInPixel;
			}
			set
			{
				mRequestedWidthInPixel = value;
			}
		}

		public int WidthInPixels
		{
			get
			{
				return mWidthInPixels;
			}
		}

		public int WidthInMm
		{
			get
			{
				return mWidthInMm;
			}
		}

		public int HeightInMm
		{
			get
			{
				return mHeightInMm;
			}
			set
			{
				mHeightInMm = value;
			}
		}

		public int HeightInPixels
		{
			get
			{
				return mHeightInPixels;
			}
			set
			{
				mHeightInPixels = value;
			}
		}

		public bool ShowCode
		{
			get
			{
				return mShowCode;
			}
			set
			{
				mShowCode = value;
			}
		}

		public string Code
		{
			get
			{
				return mCode;
			}
			set
			{
				mCode = value;
			}
		}

		public FontFamily FontFamily
		{
			get
			{
				return mFontFamily;
			}
			set
			{
				mFontFamily = value;
			}
		}

		public FontStyle FontStyle
		{
			get
			{
				return mFontStyle;
			}
			set
			{
				mFontStyle = value;
			}
		}

		private int [] mWidthList;
		private int mSign;
		private int mListPos;

		public EanCode()
		{
			Dpi = 72;
			SizeMode = SizeMode.Pixel;
			RequestedWidthInPixel = 104;
			HeightInPixels = 60;
			ShowCode = true;
			FontStyle = FontStyle.Regular;
		}

		/// <summary>
		/// Writes widths from mListPos on, forward or reversed, times mSign, and flips the sign
		/// after each entry. Four-entry segments leave the sign as it was, so only the five-entry
		/// middle guard changes which colour the right half starts with.
		/// </summary>
		private void AppendSegment(int[] pWidthList, bool pFlip)
		{
			int i;

			if (pFlip)
			{
				for (i = pWidthList.Length - 1 ; i >= 0 ; i--)
				{
					mWidthList[mListPos++] = pWidthList[i] * mSign;
					mSign = -mSign;
				}
			}
			else
			{
				for (i = 0 ; i < pWidthList.Length ; i++)
				{
					mWidthList[mListPos++] = pWidthList[i] * mSign;
					mSign = -mSign;
				}
			}
		}

		private Brush mBlackBrush;
		private Brush mWhiteBrush;
		private Font mFont;
		private int mFontHeight;

		public Image RenderToImage()
		{
			// Only the length is checked; a non-digit character makes a table lookup below throw
			// IndexOutOfRangeException.
			if (Code == null || Code.Length != 13)
				throw new ArgumentException("Code is not valid");

			// The seven extra modules on the left hold the first digit, which is printed outside
			// the bars.
			int vWidth = sNumberOfLines + (ShowCode ? 7 : 0);
			int vPixelsPerWidth;
			int vPixelWidthOfBitmap;

			if (SizeMode == SizeMode.Mm)
			{
				// Example: 37 mm at 300 DPI gives 11100 / 25.4 = 437.0, so 437 pixels.
				vPixelWidthOfBitmap = (int)((RequestedWidthInMm * Dpi / 25.4) + 0.5);
				HeightInPixels = (int)((HeightInMm * Dpi / 25.4) + 0.5);
			}
			else
			{
				vPixelWidthOfBitmap = RequestedWidthInPixel;
				HeightInMm = (int)((HeightInPixels * 25.4 / Dpi) + 0.5);
			}

			// Rounded division. With the defaults (104 px, ShowCode on) this is (104 + 52) / 104 =
			// 1. A 437 px request gives 489 / 104 = 4, so the image becomes 416 px wide rather
			// than the requested width.
			vPixelsPerWidth = (vPixelWidthOfBitmap + (vWidth / 2)) / vWidth;

			// Requests under half of vWidth round to zero, so one pixel per module is the floor.
			if (vPixelsPerWidth == 0)
				vPixelsPerWidth++;

			mWidthInPixels = vPixelsPerWidth * vWidth;
			// Truncated, not rounded: 104 px at 72 DPI is 36.7 mm, reported as 36.
			mWidthInMm = (int)((WidthInPixels * 25.4) / Dpi);

			// The first digit produces no bars; it only selects which left-half digits are
			// reversed.
			string vParityString = sParityEncoding[Code[0] - '0'];

			mWidthList = new int[sWidthList];
			mSign = 1;
			mListPos = 0;

			AppendSegment(sSync1, false);

			for (int i = 1; i < 7; i++)
			{
				int vWdID = Code[i] - '0';

				AppendSegment(sSegmentWidth[vWdID], vParityString[i - 1] == '1');
			}

			AppendSegment(sSync2, false);

			for (int i = 7; i < 13; i++)
			{
				int vWdID = Code[i] - '0';

				AppendSegment(sSegmentWidth[vWdID], false);
			}

			AppendSegment(sSync1, false);

			mWhiteBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
			mBlackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
			Bitmap vImage = new Bitmap(WidthInPixels, mHeightInPixels, PixelFormat.Format24bppRgb);
			Graphics vGraphics = Graphics.FromImage(vImage);

			vGraphics.PageUnit = GraphicsUnit.Pixel;
			vImage.SetResolution(Dpi, Dpi);

			CalculateCodeFont(vPixelsPerWidth * 7, vGraphics);

			vGraphics.Clear(Color.White);

			int vHeight = mHeightInPixels;
			int vPos = (ShowCode ? 7 : 0) * vPixelsPerWidth;
			int vPos2 = vPos;

			for (int i = 0 ; i < mWidthList.Length ; i++)
			{
				int vW = mWidthList[i];
				Brush vBrush = (vW < 0 ? mBlackBrush : mWhiteBrush);

				vW = Math.Abs(vW) * vPixelsPerWidth;
				vGraphics.FillRectangle(vBrush, vPos, 0, vW, vHeight);

				vPos += vW;
			}

			if (ShowCode)
			{
				vGraphics.DrawString(Code.Substring(0, 1), mFont, mBlackBrush, 0, mHeightInPixels - mFontHeight);

				int vTextHeight = mFontHeight;

				// Blanks a band at the bottom under each six-digit half, modules 4 to 46 and 51 to
				// 93 from the bar start, so the guard bars keep their full height.
				vGraphics.FillRectangle(mWhiteBrush, new Rectangle(vPos2 + 4 * vPixelsPerWidth, mHeightInPixels - vTextHeight, 42*vPixelsPerWidth, vTextHeight));
				vGraphics.FillRectangle(mWhiteBrush, new Rectangle(vPos2 + 51 * vPixelsPerWidth, mHeightInPixels - vTextHeight, 42 * vPixelsPerWidth, vTextHeight));

				// Digits start after the four-module start guard and advance one seven-module
				// digit each. After the sixth digit they also skip the five-module middle guard.
				vPos2 += 4 * vPixelsPerWidth;

				for (int i = 1 ; i < 13 ; i++)
				{
					vGraphics.DrawString(Code.Substring(i, 1), mFont, mBlackBrush, vPos2, mHeightInPixels - mFontHeight);
					vPos2 += 7 * vPixelsPerWidth;

					if (i == 6)
						vPos2 += 5 * vPixelsPerWidth;
				}
			}

			// mFont was set by CalculateCodeFont during this call and is released here, whether or
			// not any text was drawn.
			mWhiteBrush.Dispose();
			mBlackBrush.Dispose();
			mFont.Dispose();

			return vImage;
		}

		/// <summary>
		/// Starts at 1.1 times one digit's pixel width and shrinks by 0.75 px until "000000" fits
		/// in six digit widths and "4" fits in one. Without a FontFamily it uses Arial and switches
		/// mFontStyle to Bold, which persists for later calls. mFontHeight is the ascent scaled to
		/// that size, plus 10%, rounded.
		/// </summary>
		private void CalculateCodeFont(int pSegmentWidth, Graphics pGraphics)
		{
			FontFamily vFont = mFontFamily;

			if (mFontFamily == null)
			{
				vFont = new FontFamily("Arial");
				mFontStyle = FontStyle.Bold;
			}

			int vFontAscent = vFont.GetCellAscent(mFontStyle);
			int vFontEmHeight = vFont.GetEmHeight(mFontStyle);
			float vPixelSize = (float)(pSegmentWidth * 1.1);

			while (true)
			{
				Font vMainFont = new Font(vFont, vPixelSize, mFontStyle, GraphicsUnit.Pixel);
				double vDynamicFontHeight = vFontAscent * vPixelSize / vFontEmHeight;
				SizeF s1 = pGraphics.MeasureString("000000", vMainFont);
				SizeF s2 = pGraphics.MeasureString("4", vMainFont);

				if (s1.Width < 6 * pSegmentWidth && s2.Width < pSegmentWidth)
				{
					mFontHeight = (int)((vDynamicFontHeight * 1.1) + 0.5);
					mFont = vMainFont;
					break;
				}

				vPixelSize -= 0.75f;
				vMainFont.Dispose();
			}
		}
	}
}
