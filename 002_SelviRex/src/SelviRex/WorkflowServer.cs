using System;
using System.ServiceProcess;
using ZalreZo;
using ZalreZo.Bootstrapping;
using ZalreZo.Logger;
using ZalreZo.Manifests;
using ZalreZo.StaticUtils;
using Elravo.ServiceApi;

namespace SelviRex
{
  public class WorkflowServer : ManifestLauncherBase
  {
    protected override string ApplicationName { 
        get { return AwsService.AppDisplayName; } 
    }

    protected override string ApplicationTechnicalName
    {
        get { return AwsService.AppTechName; }
    }

    protected WorkflowServer(string[] aArgs, string aManifestFilename) : base(aArgs, aManifestFilename) 
    {
    }

    static void Main(string[] aArgs)
    {
      // NOTE: we need the filename as hardcoded string,
      // as the AppManifest-e.g. used in ApplicationManifest.Instance-
      // is not initialized, yet...
      WorkflowServer wfc = new WorkflowServer(aArgs, "SelviRex.AppManifest");
      // configure logging
      bool log2Console = !CommandLineParams.HasSwitch("con");
      wfc.DisableNitroLogger = log2Console;
      NitroLogger.AutoAttachFileLogger = !log2Console;
      wfc.AddConsoleLogger = !log2Console;

      // do setup of manifests, licence, etc
      wfc.Setup();

      ApplicationManifest manifest = ApplicationManifest.Instance;

      // from here on, we can use the initialized manifest...
      wfc.BootLogger.AddEntry(LogEntryType.Info, "creating service object");
      AwsService service = new AwsService(wfc.BootLogger);

      wfc.BootLogger.AddEntry(LogEntryType.Info, "ApplicationProfilePath: {0}", manifest.ApplicationProfilePath);
      Elravo.Tools.Licensing.Nls.NlsConnector.MajorVersion = "2";
      Elravo.Tools.Licensing.Nls.NlsConnector.LicenseFolder = manifest.ApplicationProfilePath;
      // check if a redirect for 64bit is really necessary (a licence exists within the real profile path)
      if (System.IO.File.Exists(manifest.ApplicationProfilePath + "redirect.dat"))
      {
        // redirect to 32 bit profile hive if we are running in install mode (is silent install switch is set), since else the service installer will fail to register the service
        if (log2Console)
        {
          try
          {
            wfc.BootLogger.Info("reading redirect.dat");
            byte[] redirectFileContents = FileUtils.ReadFileIntoBuffer(manifest.ApplicationProfilePath + "redirect.dat");

            byte[] hardwareKey = Elravo.Tools.StaticUtils.GeneralUtils.GetWindowsProductKeyData();

            System.Security.Cryptography.RSAParameters rsaParams = new System.Security.Cryptography.RSAParameters();
            Elravo.Tools.Licensing.RsaKeyRing.GetPublicKey("talmevia", ref rsaParams);
            if (CryptoUtils.RsaVerifyBytes(hardwareKey, redirectFileContents, rsaParams))
            {
              manifest.ApplicationProfilePath = manifest.BasePath + "Profile\\";
              System.IO.Directory.CreateDirectory(manifest.ApplicationProfilePath);
              wfc.BootLogger.Info("redirecting profile to " + manifest.ApplicationProfilePath);
            }
            // else: we cannot continue since it is likely an access problem (as SYSTEM user has no access with this profile folder). The error message should explain this.
            Elravo.Tools.Licensing.Nls.NlsConnector.LicenseFolder = manifest.ApplicationProfilePath;
          }
          catch (Exception e)
          {
            wfc.BootLogger.DumpException(e, "Failed to redirect");
          }
        }
      }

      wfc.BootLogger.AddEntry(LogEntryType.Info, "About to enter 'run' loop of service");
      service.Run();

      wfc.BootLogger.AddEntry(LogEntryType.Info, "About to 'tear down' the service");
      // clean-up
      wfc.TearDown();
    }
  }

}
