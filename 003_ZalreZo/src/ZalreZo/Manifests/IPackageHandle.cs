namespace ZalreZo.Manifests
{
    /// <summary>
    /// Entry point of a package: called after the package is loaded and before it is unloaded.
    /// </summary>
    public interface IPackageHandle
    {
        void InitializePackage();

        void DeinitializePackage();
    }
}
