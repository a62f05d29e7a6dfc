// Stand-in for the missing server work: nothing in the repo says what the worker does, so it only starts, logs and waits for the stop.
using Elravo.ServiceApi;

namespace SelviRex.Server
{
  public class AwsWorker : ServiceWorker
  {
    protected override void DoWork()
    {
      Logger.Info("{0} started", Name);
      StopEvent.WaitOne();
      Logger.Info("{0} stopping", Name);
    }
  }
}
