/*
 * Declares queries for an asset's source partition and whether any asset redirects exist.
 */
using Elravo.ModelFramework;


namespace ZenreLio.Assets.Manager
{
    public interface IAssetRedirector
    {
        bool ExistsInSourcePartition(Asset aAsset);
        ulong GetSourcePartition(Asset aAsset);
        bool HasAssetRedirects();
    }
}
