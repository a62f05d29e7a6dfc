/*
 * Two usage levels a package can have: Mandatory or Optional.
 */
namespace ZalreZo.Manifests.Data
{
    public enum PackageUsage
    {
        Mandatory,
        Optional
    }
}
