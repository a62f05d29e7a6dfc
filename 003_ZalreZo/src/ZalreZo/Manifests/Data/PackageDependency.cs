using ZalreZo.Qml;

namespace ZalreZo.Manifests.Data
{
    public abstract class PackageDependencyBase : PackageItem
    {
        protected PackageDependencyBase(Package aPackage)
            : base(aPackage)
        {
        }
    }

    /// <summary>
    /// Another package that must be loaded first (<c>&lt;PackageDependency Name=".."/&gt;</c>).
    /// </summary>
    public class PackageDependency : PackageDependencyBase
    {
        public PackageDependency(Package aPackage)
            : base(aPackage)
        {
        }

        public string Name { get; private set; }

        public override void Read(QmlElementNode aNode)
        {
            Name = aNode.Attributes["Name"];
        }
    }

    /// <summary>
    /// Requirement outside the packages; a package whose system dependencies are not met cannot load.
    /// </summary>
    public abstract class SystemDepencency : PackageDependencyBase
    {
        protected SystemDepencency(Package aPackage)
            : base(aPackage)
        {
        }

        public abstract bool DependencyMet();
    }
}
