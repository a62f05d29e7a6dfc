/*
 * Manifest whose text repository is always null. Assigning one has no effect.
 */
using ZalreZo;
using ZalreZo.Manifests;

namespace ZalreZo.Manifests
{
  public class PluginManifest : ManifestBase
  {
    public override Localization.ApplicationTextRepository TextRepository
    {
      get
      {
        return null;
      }
      protected set
      {
       
      }
    }
  }
}
