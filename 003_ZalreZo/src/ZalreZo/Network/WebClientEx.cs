using System;
using System.Net;
using System.Threading;

namespace ZalreZo.Network
{

  /// <summary>
  /// Subclass of the WebClient class that implements a timeout. Also this class
  /// uses the proxy definitions as they are set up in the operating system.
  /// </summary>
  public class WebClientEx : WebClient
  {
    #region Fields

    private ManualResetEvent             mWaitHandle = null;
    private Uri                          mUri        = null;
    private RegisteredWaitHandle         mHandle;

    private readonly object              mThisLock   = new object();

    #endregion Fields


    #region Public properties

    /// <summary>
    /// Timeout for an HTTP request as a number of milli seconds.
    /// </summary>
    public int Timeout { get; set; }

    /// <summary>
    /// Cookie container.
    /// </summary>
    public CookieContainer CookieContainer { get; set; }

    #endregion Public properties

    #region Constructors

    /// <summary>
    /// Create an instance of WebClientEx. Timeout is set to default 60 seconds.
    /// </summary>
    public WebClientEx()  
      : this(60 * 1000) // 60000 = one minute
    {}
    
    /// <summary>
    /// Create an instance of WebClientEx with a preset timeout.
    /// </summary>
    /// <param name="aTimeout">timeout for a web request in milli seconds</param>
    public WebClientEx(int aTimeout)
    {
      Timeout = aTimeout;
      // The "noproxy" switch bypasses the system proxy entirely.
      Proxy   = CommandLineParams.HasSwitch("noproxy") ? null : WebRequest.GetSystemWebProxy();
      CookieContainer = new CookieContainer();
      // Without this subscriber the override below would not run, and the inactivity timeout would
      // never be re-armed during a download.
      DownloadProgressChanged += delegate { };   // Mono's WebClient calls OnDownloadProgressChanged only for subscribers
    }    
    #endregion Constructors

    #region Protected methods

    /// <summary>
    /// Overide method GetWebRequest to provide the timeout function.
    /// </summary>
    /// <param name="address">Requested URI.</param>
    /// <returns>Returns a WebRequest with the timeout set.</returns>
    protected override WebRequest GetWebRequest(Uri address)
    {
      WebRequest webRequest = base.GetWebRequest(address);
      if (webRequest != null)
      {
        // WebRequest.Timeout only governs synchronous calls. Async downloads rely on the
        // wait-handle timer below.
        webRequest.Timeout = Timeout;
      }

      HttpWebRequest httpWebRequest = webRequest as HttpWebRequest;
      if (httpWebRequest != null)
      {
        httpWebRequest.CookieContainer = CookieContainer;
        httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
      }
      return webRequest;
    }


    protected override WebResponse GetWebResponse(WebRequest request)
    {
      WebResponse webResponse = base.GetWebResponse(request);
      string setCookieHeader = webResponse.Headers[HttpResponseHeader.SetCookie];
      if (setCookieHeader != null)
      {
        // Cookies are stored against ResponseUri, which is the final address after any redirect.
        CookieContainer.SetCookies(webResponse.ResponseUri, setCookieHeader);
      }
      return webResponse;
    }


    /// <summary>
    /// DownloadStringasync with timeout mechanism.
    /// </summary>
    /// <param name="aUri">Uri</param>
    public void DownloadStringAsyncWithTimeout(Uri aUri, object aToken)
    {
      RemoveTimeoutHandler();
      // The timer is armed before the download starts, so a server that never answers is also
      // cancelled.
      InstallTimeoutHandler();
      mUri = aUri;
      DownloadStringAsync(aUri, aToken);
    }


    /// <summary>
    /// Timeout handler that is supposed to cancel the dow loading task if
    /// no data has been received for a "timeout" specified time period.
    /// </summary>
    private void TimeoutHandler(object aState, bool aTimedout)
    {
      // mWaitHandle is never set here, so this callback runs only once Timeout elapses. It then
      // cancels the download.
      if (aTimedout)
      {
        CancelAsync();
      }
      RemoveTimeoutHandler();
    }

    private void InstallTimeoutHandler()
    {
      lock (mThisLock)
      {
        // At most one wait is registered at a time. To restart the countdown, callers remove the
        // old wait first.
        if (mWaitHandle == null && mHandle == null)
        {
          mWaitHandle = new ManualResetEvent(false);
          mHandle = ThreadPool.RegisterWaitForSingleObject(mWaitHandle, TimeoutHandler, null, Timeout, true);
        }
      }
    }

    private void RemoveTimeoutHandler()
    {
      lock (mThisLock)
      {
        if (mHandle != null)
        {
          mHandle.Unregister(mWaitHandle);
          mWaitHandle = null;
          mHandle     = null;
        }
      }
    }

    /// <summary>
    /// Overide the OnDownloadProgressChanged event to re-set the timeout function.
    /// </summary>
    protected override void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
    {
      // Each progress event restarts the countdown, so Timeout limits idle time, not total time.
      // With 60000 ms and data every 10 s, the download is never cancelled. A 60 s stall cancels
      // it.
      RemoveTimeoutHandler();
      InstallTimeoutHandler();
      base.OnDownloadProgressChanged(e);
    }

    #endregion Protected methods

    #region Public methods

    /// <summary>
    /// DowloadFileAsync with timeout mechanism.
    /// </summary>
    public void DownloadFileAsyncWithTimeout(Uri aUri, string aFilename)
    {
      mUri = aUri;
      RemoveTimeoutHandler();
      InstallTimeoutHandler();
      DownloadFileAsync(aUri, aFilename);
    }

    public void Cancel()
    {
      // The timer is removed first so its callback cannot fire after an explicit cancel.
      RemoveTimeoutHandler();
      CancelAsync();
    }

    #endregion Public methods
  }
}
