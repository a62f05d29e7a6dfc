// Plain stand-in for the maker's UI aspect store: no view aspects exist headless.
using ZalreZo.Manifests;

namespace Elravo.Wpf.Framework.AspectFoundation
{
    public class AspectManager
    {
        private static readonly AspectManager sInstance = new AspectManager();

        public static AspectManager Instance
        {
            get { return sInstance; }
        }

        /// <summary>Drops the view aspects of a removed model (none exist without views).</summary>
        public void CleanupAspects(ulong aModelId)
        {
            ApplicationManifest.GetLogger().Trace("No view aspects of model {0} to clean up", aModelId);
        }
    }
}
