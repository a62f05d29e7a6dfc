/*
 * Declares two member-less asset interfaces; IAsset only adds the ICAsset contract.
 */
namespace ZenreLio.Assets
{
    public interface IAsset : ICAsset { }
    public interface IAssetsFolder { }
}
