/*
 * Covers DrawingUtils image copying and encoding, the WebClientEx timeout and cancel behaviour
 * against a small HTTP server built on a TcpListener, the QML text nodes, EndProcessingException
 * and the SimpleConverter type converter. The server answers each connection on its own background
 * thread with a fixed ten-byte body, paced so that it either keeps progressing or stalls. Download
 * turns WebClientEx's completion events into a task and waits at most ten seconds for it, so a
 * download that never ends fails the test instead of hanging.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZalreZo;
using ZalreZo.Exceptions;
using ZalreZo.Network;
using ZalreZo.Qml;
using ZalreZo.StaticUtils;

namespace ZenreLio.Tests.ZalreZo
{
  public class MiscUtilityTests
  {
    [Fact]
    public void DrawingUtilsPadsFitsEncodesAndNamesFormats()
    {
      var lSrc = new Bitmap(2, 2);
      using (Graphics lGraphics = Graphics.FromImage(lSrc))
        lGraphics.Clear(Color.Red);
      var lPadded = (Bitmap)DrawingUtils.CopyImage(lSrc, 6, 4, false, false);    // centred at (2,1)
      Assert.Equal(new Size(6, 4), lPadded.Size);
      // The 2x2 source sits at ((6 - 2) / 2, (4 - 2) / 2) = (2, 1), so (2,1) and (3,2) are red and
      // the pixels just outside it stay transparent.
      Assert.Equal(Color.Red.ToArgb(), lPadded.GetPixel(2, 1).ToArgb());
      Assert.Equal(Color.Red.ToArgb(), lPadded.GetPixel(3, 2).ToArgb());
      Assert.Equal(0, lPadded.GetPixel(1, 1).A);
      Assert.Equal(0, lPadded.GetPixel(4, 2).A);
      var lFit = (Bitmap)DrawingUtils.CopyImage(lSrc, 6, 4, true, false);       // stretched over the width
      Assert.Equal(Color.Red.ToArgb(), lFit.GetPixel(1, 1).ToArgb());
      Assert.Equal(Color.Red.ToArgb(), lFit.GetPixel(4, 2).ToArgb());
      Assert.Equal(0, lFit.GetPixel(3, 0).A);

      // The returned bytes are an encoded image in the requested format, so reading them back
      // gives a 3x2 blue PNG.
      var lPng = new Bitmap(new MemoryStream(DrawingUtils.CreateEmptyImageData(3, 2, Brushes.Blue, ImageFormat.Png)));
      Assert.Equal(ImageFormat.Png, lPng.RawFormat);
      Assert.Equal(new Size(3, 2), lPng.Size);
      Assert.Equal(Color.Blue.ToArgb(), lPng.GetPixel(2, 1).ToArgb());
      // A null brush fills the image white.
      Assert.Equal(Color.White.ToArgb(), ((Bitmap)DrawingUtils.CreateEmptyImage(1, 1, null)).GetPixel(0, 0).ToArgb());

      Assert.Equal("PNG", DrawingUtils.GetImageFormatAsText(ImageFormat.Png));
      Assert.Equal("JPG", DrawingUtils.GetImageFormatAsText(ImageFormat.Jpeg));
      // null gives "<unknown>", while a format without a text gives the fallback supplied by the
      // caller.
      Assert.Equal("<unknown>", DrawingUtils.GetImageFormatAsText(null));
      Assert.Equal("?", DrawingUtils.GetImageFormatAsText(ImageFormat.Wmf, "?"));
      // no user32 here (an invalid window on Windows): the screenshot throws, its callers catch
      Assert.ThrowsAny<Exception>(() => DrawingUtils.GetWindowScreenshotAsBytes(IntPtr.Zero));
    }

    // Answers 10 body bytes: "/slow" one every 100 ms, "/stall" two and then nothing until the client goes.
    private static void Serve(TcpClient aClient)
    {
      // The using disposes the client on every exit, including after an IOException when the
      // client cancels.
      using (aClient)
      try
      {
        NetworkStream lStream = aClient.GetStream();
        var lRequest = new StringBuilder();
        // The request is read byte by byte up to the blank line that ends the headers.
        while (!lRequest.ToString().EndsWith("\r\n\r\n"))
          lRequest.Append((char)lStream.ReadByte());
        byte[] lHeader = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 10\r\nConnection: close\r\n\r\n");
        lStream.Write(lHeader, 0, lHeader.Length);
        for (int i = 0; i < 10; i++)
        {
          lStream.WriteByte((byte)('0' + i));
          if (i == 1 && lRequest.ToString().StartsWith("GET /stall"))
            lStream.ReadByte();
          Thread.Sleep(100);
        }
      }
      catch (IOException) { }                 // the client cancelled
    }

    private static AsyncCompletedEventArgs Download(int aTimeout, Action<WebClientEx> aStart)
    {
      // TrySetResult keeps only the first completion; both the string and the file events are
      // wired, so one helper serves both kinds of download.
      var lDone = new TaskCompletionSource<AsyncCompletedEventArgs>();
      var lClient = new WebClientEx(aTimeout);
      lClient.DownloadStringCompleted += (s, e) => lDone.TrySetResult(e);
      lClient.DownloadFileCompleted += (s, e) => lDone.TrySetResult(e);
      aStart(lClient);
      Assert.True(lDone.Task.Wait(10000), "download did not end");
      return lDone.Task.Result;
    }

    [Fact]
    public void WebClientExCancelsAfterTimeWithoutProgressOrOnCancel()
    {
      CommandLineParams.SetParameters(new[] { "-noproxy" });
      // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
      var lListener = new TcpListener(IPAddress.Loopback, 0);
      lListener.Start();
      // The accept loop ends with a SocketException once the listener is stopped in the finally
      // block.
      new Thread(() => { try { while (true) { TcpClient lClient = lListener.AcceptTcpClient(); new Thread(() => Serve(lClient)) { IsBackground = true }.Start(); } } catch (SocketException) { } }) { IsBackground = true }.Start();
      string lUrl = "http://127.0.0.1:" + ((IPEndPoint)lListener.LocalEndpoint).Port;
      try
      {
        // After two bytes the server falls silent for longer than the 500 ms timeout, so the
        // download ends as cancelled.
        Assert.True(Download(500, c => c.DownloadStringAsyncWithTimeout(new Uri(lUrl + "/stall"), null)).Cancelled);
        string lFile = Path.Combine(Path.GetTempPath(), "zalrezo-" + Guid.NewGuid().ToString("N"));
        Assert.True(Download(500, c => c.DownloadFileAsyncWithTimeout(new Uri(lUrl + "/stall"), lFile)).Cancelled);
        Assert.True(Download(60000, c =>
        {
          // With a 60 s timeout the cancellation can come only from this handler, on the first
          // progress event.
          c.DownloadProgressChanged += (s, e) => c.Cancel();
          c.DownloadStringAsyncWithTimeout(new Uri(lUrl + "/stall"), null);
        }).Cancelled);
        // 1 s in all, but never 500 ms without progress (last: the first request of a run is slow)
        var lSlow = (DownloadStringCompletedEventArgs)Download(500, c => c.DownloadStringAsyncWithTimeout(new Uri(lUrl + "/slow"), null));
        // The ten bytes arrive 100 ms apart, so the 500 ms gap is never reached and the whole body
        // comes back.
        Assert.False(lSlow.Cancelled);
        Assert.Equal("0123456789", lSlow.Result);
      }
      finally
      {
        lListener.Stop();
      }
    }

    [Fact]
    public void QmlTextNodesWriteCDataEscapedOrUnchanged()
    {
      var lWriter = new StringWriter();
      // Text containing '<' is wrapped in CDATA; "]]>" cannot appear inside CDATA, so that text is
      // entity-escaped; empty text writes nothing; preformatted text is written unchanged.
      new QmlSmartTextNode("a<b").WriteTo(lWriter, null);
      new QmlSmartTextNode("x]]>&").WriteTo(lWriter, null);
      new QmlSmartTextNode("").WriteTo(lWriter, null);
      new QmlPreformattedNode("<p>&amp;</p>").WriteTo(lWriter, null);
      Assert.Equal("<![CDATA[a<b]]>x]]&gt;&amp;<p>&amp;</p>", lWriter.ToString());
    }

    [Fact]
    public void EndProcessingExceptionIsAWarningWithLocalizationKeys()
    {
      // Wrapping an exception yields a warning whose caption and body are localization keys
      // beginning with '/'.
      BaseException lEx = new EndProcessingException(new IOException("disk"));
      Assert.Equal(SeverityLevel.Warning, lEx.Severity);
      Assert.Equal("/Lib.Util.EndProcessingException.Caption", lEx.HeaderText);
      Assert.Equal("/Lib.Util.EndProcessingException.Body", lEx.MessagePattern);
      Assert.Equal("disk", lEx.InnerException.Message);
      // The pattern-and-arguments constructor formats its message right away.
      Assert.Equal("Stopped at page 3", new EndProcessingException("Stopped at page {0}", 3).Message);
    }

    public class Bolt
    {
      public int Size { get; set; }
      public override string ToString() { return "M" + Size; }
    }

    public class Holder
    {
      /// <summary>
      /// The converter is attached through the attribute, and TypeDescriptor returns it for the
      /// property.
      /// </summary>
      [TypeConverter(typeof(SimpleConverter<Bolt>))]
      public Bolt Bolt { get; set; }
    }

    [Fact]
    public void SimpleConverterShowsTheValueTextAndExpandsIt()
    {
      TypeConverter lConverter = TypeDescriptor.GetProperties(typeof(Holder))["Bolt"].Converter;
      var lBolt = new Bolt { Size = 8 };
      // The display text comes from ToString, so a bolt of size 8 shows as "M8".
      Assert.Equal("M8", lConverter.ConvertToString(lBolt));
      Assert.True(lConverter.CanConvertTo(typeof(Bolt)));
      Assert.True(lConverter.GetPropertiesSupported());
      // The converter exposes the value's own properties, so Size can be read through it.
      Assert.Equal(8, lConverter.GetProperties(lBolt)["Size"].GetValue(lBolt));
    }
  }
}
