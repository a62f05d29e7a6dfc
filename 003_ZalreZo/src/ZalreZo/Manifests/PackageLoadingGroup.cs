namespace ZalreZo.Manifests
{
    /// <summary>
    /// Loading group of a package, in loading order.
    /// </summary>
    public enum PackageLoadingGroup
    {
        Launcher,
        System,
        Application
    }
}
