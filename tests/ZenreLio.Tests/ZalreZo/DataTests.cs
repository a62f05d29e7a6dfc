/*
 * Tests the data helpers: XML settings files, a minimal DER tag reader, EAN-13 barcode rendering,
 * a comparable date range and a buffered stream wrapper. The settings tests write real files in
 * the temp and application-data folders and delete them afterwards. The barcode tests sample the
 * rendered bitmap one pixel per module and compare the dark and light runs with a module string.
 * The stream tests wrap a MemoryStream that counts Read and Write calls, so they can assert how
 * often the buffer reached the inner stream. The alias ZBufferedStream is needed because System.IO
 * also declares a BufferedStream.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Xunit;
using ZalreZo.Data;
using ZalreZo.Settings;
using ZBufferedStream = ZalreZo.Data.BufferedStream;

namespace ZenreLio.Tests.ZalreZo
{
  public class DataTests
  {
    [Fact]
    public void QmlSettingsLoadGetSetSaveAndLoadAgain()
    {
      string lFile = Path.Combine(Path.GetTempPath(), "zalrezo-" + Guid.NewGuid().ToString("N") + ".qml");
      File.WriteAllText(lFile, "<Settings><Window Width='1024'/></Settings>");
      // The second argument decides whether unparsable XML throws (true) or yields an empty
      // document (false), as both cases below show.
      var lSettings = new QmlSettings(lFile, true);
      Assert.Equal("1024", lSettings.GetValue("Settings/Window", "Width"));
      // A missing attribute reads as -1 through GetValueInt32.
      Assert.Equal(-1, lSettings.GetValueInt32("Settings/Window", "Height"));
      // Accepts an int as well as a string; the int is read back as 1280 after saving.
      lSettings.SetValue("Settings/Window", "Width", 1280);
      lSettings.SetValue("Settings/Window", "Height", "700");
      lSettings.SetValue("Settings/Missing", "X", "1");                            // a missing section: nothing written
      lSettings.Save();

      // A second instance rereads the file, proving Save wrote to disk.
      var lAgain = new QmlSettings(lFile, true);
      Assert.Equal(1280, lAgain.GetValueInt32("Settings/Window", "Width"));
      Assert.Equal("700", lAgain.GetValue("Settings/Window", "Height"));
      Assert.Null(lAgain.GetValue("Settings/Missing", "X"));
      // An unclosed root element makes the file malformed XML.
      File.WriteAllText(lFile, "<Settings>");
      Assert.Throws<XmlException>(() => new QmlSettings(lFile, true));
      Assert.Null(new QmlSettings(lFile, false).GetValue("Settings/Window", "Width"));   // not forced: an empty document
      File.Delete(lFile);
    }

    [Fact]
    public void QmlSettingsCreateMakesTheAppDataFileAndLoadMissesIt()
    {
      // under Mono the backslashes stay in the names: folder "~/.config\<app>\", file "~/.config\<app>\draft.qml"
      string lApp = "zalrezo-" + Guid.NewGuid().ToString("N");
      // Built with backslashes to match the path Create produces, as the comment above explains;
      // the random app name keeps the folder unique.
      string lDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + lApp + @"\";
      try
      {
        // Load returns null while the file does not exist yet.
        Assert.Null(QmlSettings.Load(lApp, "draft"));
        QmlSettings lSettings = QmlSettings.Create(lApp, "draft");
        Assert.True(Directory.Exists(lDir));
        // The full name is the application folder plus the settings name and ".qml".
        Assert.Equal(lDir + "draft.qml", lSettings.FullFilename);
        lSettings.Save();
        // Save writes an XML declaration naming utf-8.
        Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", File.ReadAllText(lDir + "draft.qml"));
      }
      finally
      {
        // Runs even when an assertion fails, so no folder is left in application data.
        File.Delete(lDir + "draft.qml");
        if (Directory.Exists(lDir))
          Directory.Delete(lDir, true);
      }
    }

    [Fact]
    public void DerDecoderWalksTagsAndDropsTheLeadingZeroOfIntegers()
    {
      // A DER SEQUENCE (0x30) of length 10 holding two INTEGERs (0x02) of length 3 each; the first
      // begins with 0x00, the second does not.
      var lDecoder = new SimpleDerDecoder(new byte[] { 0x30, 0x0A, 0x02, 0x03, 0x00, 0xC3, 0x51, 0x02, 0x03, 0x01, 0x00, 0x01 });
      Assert.True(lDecoder.ReadTag());
      Assert.Equal(0x30, lDecoder.TagCode);
      Assert.Equal(10, lDecoder.TagLength);
      // ReadTag after the sequence header steps into its contents rather than skipping over them.
      Assert.True(lDecoder.ReadTag());
      Assert.Equal(0x02, lDecoder.TagCode);
      Assert.Equal(3, lDecoder.TagLength);
      // The leading 0x00, which DER puts before a positive value whose top bit is set (0xC3 here),
      // is dropped, leaving two bytes.
      Assert.Equal(new byte[] { 0xC3, 0x51 }, lDecoder.ReadInteger());
      Assert.True(lDecoder.ReadTag());
      // No leading zero, so all three bytes come back.
      Assert.Equal(new byte[] { 0x01, 0x00, 0x01 }, lDecoder.ReadInteger());
      // Returns false at the end of the data.
      Assert.False(lDecoder.ReadTag());
    }

    [Fact]
    public void DerDecoderReadsLongLengthsKeepsALoneZeroAndStopsOnTruncation()
    {
      byte[] lModulus = Enumerable.Repeat((byte)0xAB, 300).ToArray();
      // 0x82 means the length is held in the next two bytes: 0x0134 = 308 for the sequence (a
      // 4-byte header plus 301 content bytes plus 3 bytes for the zero integer) and 0x012D = 301
      // for the integer (a 0x00 plus 300 bytes of 0xAB). The last tag announces two length bytes
      // but only one follows.
      byte[] lData = new byte[] { 0x30, 0x82, 0x01, 0x34, 0x02, 0x82, 0x01, 0x2D, 0x00 }.Concat(lModulus)
        .Concat(new byte[] { 0x02, 0x01, 0x00, 0x02, 0x82, 0x01 }).ToArray();
      var lDecoder = new SimpleDerDecoder(lData);
      Assert.True(lDecoder.ReadTag());
      Assert.Equal(0x134, lDecoder.TagLength);
      Assert.True(lDecoder.ReadTag());
      Assert.Equal(301, lDecoder.TagLength);
      // Dropping the leading zero leaves exactly the 300 modulus bytes.
      Assert.Equal(lModulus, lDecoder.ReadInteger());
      Assert.True(lDecoder.ReadTag());
      Assert.Equal(new byte[] { 0 }, lDecoder.ReadInteger());                      // the value zero keeps its byte
      Assert.False(lDecoder.ReadTag());                                            // the long length is cut short
    }

    // modules of 4006381333931: guard, 0L 0G 6L 3L 8G 1G (parity of 4), centre, 3R 3R 3R 9R 3R 1R, guard
    private const string cEan4006381333931 = "101" + "0001101" + "0100111" + "0101111" + "0111101" + "0001001" + "0110011" + "01010"
      + "1000010" + "1000010" + "1000010" + "1110100" + "1000010" + "1100110" + "101";

    /// <summary>
    /// Samples row aY from aX to the right edge, every aModuleWidth pixels; a pixel with red below
    /// 128 counts as a dark module '1', any other as '0'.
    /// </summary>
    private static string ReadModules(Bitmap aImage, int aX, int aModuleWidth, int aY)
    {
      var lModules = new StringBuilder();
      for (int x = aX; x < aImage.Width; x += aModuleWidth)
        lModules.Append(aImage.GetPixel(x, aY).R < 128 ? '1' : '0');
      return lModules.ToString();
    }

    [Fact]
    public void EanCodeDrawsTheBarPatternWithTheDigitsBelow()
    {
      var lImage = (Bitmap)new EanCode { Code = "4006381333931" }.RenderToImage();
      // 104 = 7 pixels for the leading digit plus 97 one-pixel modules: the 95 of the code and a
      // light module on each side, as the sampled string below shows.
      Assert.Equal(new Size(104, 60), lImage.Size);
      Assert.Equal("0" + cEan4006381333931 + "0", ReadModules(lImage, 7, 1, 0));  // 7 modules left for the first digit
      Func<int, int, bool> lDark = (x, y) => lImage.GetPixel(x, y).R < 128;
      int lBottom = lImage.Height - 1;
      // x 8 is the first bar of the start guard and x 54 a bar of the centre guard.
      Assert.True(lDark(8, lBottom) && lDark(54, lBottom));                       // guard bars run to the bottom
      // x 11 to 52 covers the left digits' modules, between the 3-module start guard and the
      // centre guard; no column there may be dark over all 60 rows.
      Assert.DoesNotContain(Enumerable.Range(11, 42), x => Enumerable.Range(0, 60).All(y => lDark(x, y)));  // digit bars stop above the text
      // Some pixel in that span is still dark on the bottom row, which can only come from the
      // printed digits.
      Assert.Contains(Enumerable.Range(11, 42), x => lDark(x, lBottom));          // the left digits
      // The leading digit is printed in the 7-pixel margin: dark at the bottom, light on the top
      // row.
      Assert.Contains(Enumerable.Range(0, 7), x => lDark(x, lBottom) && !lDark(x, 0));  // the first digit, left of the bars

      // A 12-digit code is refused.
      Assert.Throws<ArgumentException>(() => new EanCode { Code = "400638133393" }.RenderToImage());
    }

    [Fact]
    public void EanCodeSizedInMillimetresWithoutTextScalesTheModules()
    {
      var lEan = new EanCode { Code = "4006381333931", SizeMode = SizeMode.Mm, Dpi = 150, RequestedWidthInMm = 50, HeightInMm = 20, ShowCode = false };
      var lImage = (Bitmap)lEan.RenderToImage();
      // 50 mm at 150 dpi is 50 / 25.4 * 150 ≈ 295 px and 20 mm ≈ 118 px; the 97 modules fit at 3
      // px each, giving 291 px.
      Assert.Equal(new Size(291, 118), lImage.Size);                             // 295 px asked: 3 px for each of 97 modules
      // Reports the drawn width: 291 px at 150 dpi is about 49.3 mm.
      Assert.Equal(49, lEan.WidthInMm);
      // Without text there is no digit margin, so modules start at x 0; sampling at x 1 then every
      // 3 px hits the middle of each module.
      Assert.Equal("0" + cEan4006381333931 + "0", ReadModules(lImage, 1, 3, 0));
      Assert.Equal(ReadModules(lImage, 1, 3, 0), ReadModules(lImage, 1, 3, 117)); // no text: full-height bars
    }

    /// <summary>
    /// All dates in these tests share one year, so only month and day vary.
    /// </summary>
    private static DateTime D(int aMonth, int aDay) { return new DateTime(2024, aMonth, aDay); }

    [Fact]
    public void TimeRangeContainsAndPrintsItsEnds()
    {
      var lJanuary = new TimeRange(D(1, 1), D(1, 31));
      var lEnUs = new CultureInfo("en-US");
      // Both ends are inclusive.
      Assert.True(lJanuary.Contains(D(1, 15)) && lJanuary.Contains(D(1, 31)));
      Assert.False(lJanuary.Contains(D(2, 1)));
      Assert.True(lJanuary.Contains(new TimeRange(D(1, 2), D(1, 30))));
      Assert.False(lJanuary.Contains(new TimeRange(D(1, 2), D(2, 2))));
      // Prints a leading space and the ends in parentheses, using the culture's short date format.
      Assert.Equal(" (1/1/2024 - 1/31/2024)", lJanuary.ToString(lEnUs));
      // MaxValue as end counts as open and prints as an arrow with nothing after it.
      Assert.Equal(" (1/1/2024 -> )", new TimeRange(D(1, 1), DateTime.MaxValue).ToString(lEnUs));
      Assert.Equal(" ( -> 1/31/2024)", new TimeRange(DateTime.MinValue, D(1, 31)).ToString(lEnUs));
      // A range open at both ends prints nothing at all.
      Assert.Equal("", new TimeRange(DateTime.MinValue, DateTime.MaxValue).ToString(lEnUs));
    }

    [Fact]
    public void TimeRangeOverlapsAtEitherEndAndByContainment()
    {
      var lJanuary = new TimeRange(D(1, 1), D(1, 31));
      Assert.True(lJanuary.OverlapsWith(new TimeRange(D(1, 20), D(2, 10))));
      // Overlap at the start of January.
      Assert.True(lJanuary.OverlapsWith(new TimeRange(new DateTime(2023, 12, 20), D(1, 10))));
      Assert.True(new TimeRange(D(1, 10), D(1, 12)).OverlapsWith(lJanuary));       // inside the other
      // Ranges that share no day do not overlap.
      Assert.False(lJanuary.OverlapsWith(new TimeRange(D(2, 1), D(2, 5))));
    }

    [Fact]
    public void TimeRangeConstrainsAndMergesOverlappingRanges()
    {
      var lRange = new TimeRange(D(1, 1), D(3, 31));
      // Narrows the range to the intersection and returns true because it changed.
      Assert.True(lRange.ConstrainTo(new TimeRange(D(2, 1), D(2, 29))));
      Assert.Equal(new TimeRange(D(2, 1), D(2, 29)), lRange);
      // The other range already contains this one, so nothing changes and it returns false.
      Assert.False(lRange.ConstrainTo(new TimeRange(D(1, 1), D(12, 31))));
      Assert.Equal(new TimeRange(D(2, 1), D(2, 29)), lRange);

      Assert.True(lRange.MergeWith(new TimeRange(D(1, 15), D(2, 10))));            // reaches in at the start
      Assert.Equal(new TimeRange(D(1, 15), D(2, 29)), lRange);
      Assert.True(lRange.MergeWith(new TimeRange(D(2, 20), D(4, 1))));             // reaches in at the end
      Assert.Equal(new TimeRange(D(1, 15), D(4, 1)), lRange);
      // A range that neither touches nor overlaps is not merged, and the receiver stays as it was.
      Assert.False(lRange.MergeWith(new TimeRange(D(5, 1), D(5, 2))));
      Assert.Equal(new TimeRange(D(1, 15), D(4, 1)), lRange);
    }

    [Fact]
    public void TimeRangesCompareByStartThenEnd()
    {
      var lA = new TimeRange(D(1, 1), D(1, 31));
      var lB = new TimeRange(D(1, 1), D(2, 15));
      var lC = new TimeRange(D(1, 5), D(1, 6));
      // Ordered by start; equal starts compare by end, so lA, which ends earlier, is below lB.
      Assert.True(lA < lB && lB < lC && lC > lA && lA <= lB && lB >= lA);
      Assert.True(lA == new TimeRange(D(1, 1), D(1, 31)) && lA != lB);
      Assert.True(lA.Equals(new TimeRange(D(1, 1), D(1, 31))) && !lA.Equals(null));
      // Any range compares above null.
      Assert.Equal(1, lA.CompareTo(null));
    }

    /// <summary>
    /// MemoryStream that counts each Read and Write call; the constructor fills it with 0, 1, 2,
    /// ... (wrapping past 255) and rewinds.
    /// </summary>
    private class CountingStream : MemoryStream
    {
      public int mReads, mWrites;
      /// <summary>
      /// Calls base.Write so that filling the stream is not counted as a write.
      /// </summary>
      public CountingStream(int aLength) { base.Write(Enumerable.Range(0, aLength).Select(i => (byte)i).ToArray(), 0, aLength); Position = 0; }
      public override int Read(byte[] aBuffer, int aOffset, int aCount) { mReads++; return base.Read(aBuffer, aOffset, aCount); }
      public override void Write(byte[] aBuffer, int aOffset, int aCount) { mWrites++; base.Write(aBuffer, aOffset, aCount); }
    }

    [Fact]
    public void BufferedStreamBatchesWritesAndFlushesOnDispose()
    {
      var lInner = new CountingStream(0);
      using (var lStream = new ZBufferedStream(lInner, 100, false))
      {
        for (int i = 0; i < 1000; i++)
          lStream.WriteByte((byte)i);
        Assert.Equal(9, lInner.mWrites);                                           // the last 100 bytes wait
        lStream.Write(new byte[250], 0, 250);                                      // flushes the buffer, then writes directly
        // Nine earlier writes, plus one flush of the pending 100 bytes, plus one direct write of
        // the 250 = 11.
        Assert.Equal(11, lInner.mWrites);
        lStream.Write(new byte[] { 7, 8 }, 0, 2);
        // Length counts the 2 bytes still buffered: 1000 + 250 + 2.
        Assert.Equal(1252, lStream.Length);
      }
      // Disposing writes the last 2 bytes as the twelfth write.
      Assert.Equal(12, lInner.mWrites);
      byte[] lData = lInner.ToArray();
      Assert.Equal(1252, lData.Length);
      Assert.Equal(Enumerable.Range(0, 1000).Select(i => (byte)i), lData.Take(1000));
      Assert.Equal(new byte[] { 7, 8 }, lData.Skip(1250));
      Assert.False(lInner.CanRead);                                                // closed with the buffered stream
    }

    [Fact]
    public void BufferedStreamSeeksInsideTheWriteBufferWithoutWriting()
    {
      var lInner = new CountingStream(0);
      using (var lStream = new ZBufferedStream(lInner, 100, false))
      {
        lStream.Write(new byte[] { 1, 2, 3, 4, 5, 6 }, 0, 6);
        // A seek inside the buffered range only moves the position.
        Assert.Equal(2, lStream.Seek(2, SeekOrigin.Begin));
        // Overwrites positions 2 and 3 inside the buffer.
        lStream.Write(new byte[] { 9, 9 }, 0, 2);
        Assert.Equal(4, lStream.Position);
        // The end is the buffered length, 6.
        Assert.Equal(6, lStream.Seek(0, SeekOrigin.End));
        lStream.WriteByte(7);
        // Nothing has reached the inner stream yet.
        Assert.Equal(0, lInner.mWrites);
        Assert.Equal(20, lStream.Seek(20, SeekOrigin.Begin));                     // outside the buffer: written first
        Assert.Equal(1, lInner.mWrites);
        // Lands at 20 in the inner stream; MemoryStream fills the gap between 7 and 20 with zeros,
        // giving length 21.
        lStream.WriteByte(42);
      }
      Assert.Equal(new byte[] { 1, 2, 9, 9, 5, 6, 7 }, lInner.ToArray().Take(7));
      Assert.Equal(21, lInner.ToArray().Length);
      Assert.Equal(42, lInner.ToArray()[20]);
    }

    [Fact]
    public void BufferedStreamReadsFromItsBufferAndWritesAtTheReadPosition()
    {
      // The inner stream holds 0 to 199; the buffer holds 16 bytes.
      var lInner = new CountingStream(200);
      using (var lStream = new ZBufferedStream(lInner, 16, false))
      {
        // This first read fills the 16-byte buffer with a single inner read.
        Assert.Equal(0, lStream.ReadByte());
        var lBuffer = new byte[4];
        Assert.Equal(4, lStream.Read(lBuffer, 0, 4));
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, lBuffer);
        Assert.Equal(7, lStream.Seek(2, SeekOrigin.Current));                     // inside the read buffer
        Assert.Equal(7, lStream.ReadByte());
        // Positions 0 to 7 all came from that one buffer fill.
        Assert.Equal(1, lInner.mReads);
        Assert.Equal(8, lStream.Position);

        var lSpan = new byte[12];
        Assert.Equal(12, lStream.Read(lSpan, 0, 12));                             // the rest of the buffer, then directly
        Assert.Equal(Enumerable.Range(8, 12).Select(i => (byte)i), lSpan);
        // The 8 buffered bytes (8 to 15) plus one direct inner read of the remaining 4.
        Assert.Equal(2, lInner.mReads);
        Assert.Equal(20, lStream.ReadByte());
        // Overwrites position 21 in place, so after disposing bytes 20 and 22 are unchanged and
        // the length stays 200.
        lStream.WriteByte(0xFF);
      }
      Assert.Equal(new byte[] { 20, 0xFF, 22 }, lInner.ToArray().Skip(20).Take(3));
      Assert.Equal(200, lInner.ToArray().Length);
    }
  }
}
