/*
 * Service host that marks the application manifest non-interactive before startup and registers
 * one AwsWorker as its default worker.
 */
using SelviRex.Server;
using Elravo.ServiceApi;
using ZalreZo.Logger;
using ZalreZo.Manifests;

namespace SelviRex
{
  public class AwsService : ServiceProgram
  {
    public const string AppTechName = "SelviRex";
    public const string AppDisplayName = "SelviRex";
    public const string AppDescription = "The service host for the elravo services";

    public AwsService(Logger aLogger) : base(aLogger)
    {
    }

    protected override void BeforeServiceStartup()
    {
      // Set ahead of the base call so base startup already sees the non-interactive flag.
      ApplicationManifest.Instance.IsInteractive = false;
      base.BeforeServiceStartup();
    }

    protected override void AddDefaultWorkerSet()
    {
      Manager.AddWorker(typeof(AwsWorker), -1);
    }
  }
}

/*EOF*/
