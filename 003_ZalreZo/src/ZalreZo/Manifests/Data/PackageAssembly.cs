/*
 * Describes one managed assembly of a package. Read takes the file name from the Name attribute,
 * FullName resolves it against the manifest's base path, and LoadAssembly yields the Assembly and
 * caches it in the Assembly property. Loading first reuses any assembly in the current AppDomain
 * with the same simple name, compared case-insensitively, and otherwise loads from the file. A
 * load failure is logged; for a mandatory package it is handed to the manifest's FatalExit, while
 * for other packages the property stays null.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ZalreZo.Qml;
using ZalreZo.StaticUtils;

namespace ZalreZo.Manifests.Data
{
    /// <summary>
    /// Managed assembly of a package (<c>&lt;Assembly Name="file.dll"/&gt;</c>, relative to the manifest folder).
    /// </summary>
    public class PackageAssembly : PackageItem
    {
        public PackageAssembly(Package aPackage)
            : base(aPackage)
        {
        }

        public string Name { get; private set; }

        public string FullName
        {
            get { return FileUtils.MakeFullFilename(Name, Package.Manifest.BasePath); }
        }

        public string VersionNumber
        {
            // Computed from FullName on every read, not cached.
            get { return FileUtils.GetVersionString(FullName); }
        }

        public Assembly Assembly { get; private set; }

        public override void Read(QmlElementNode aNode)
        {
            Name = aNode.Attributes["Name"];
        }

        /// <summary>
        /// Returns the assembly if it is loaded already, otherwise loads it from <see cref="FullName"/>.
        /// </summary>
        public Assembly LoadAssembly()
        {
            if (Assembly != null)
                return Assembly;

            // An assembly loaded earlier under the same simple name wins over the file, wherever
            // it was loaded from.
            Assembly = FindLoaded(Name);
            if (Assembly != null)
                return Assembly;

            try
            {
                Assembly = Assembly.LoadFrom(FullName);
                Logger.Trace("  Loaded assembly: {0}", FullName);
            }
            catch (Exception lEx)
            {
                Logger.DumpException(lEx, "Failed to load assembly '{0}'", FullName);
                if (Package.Use == PackageUsage.Mandatory)
                    Package.Manifest.FatalExit("Elravo.Bootstrap.AssemblyMissing", "Required assembly '{0}' could not be loaded", FullName);
            }
            return Assembly;
        }

        /// <summary>
        /// Simple assembly name of a file name or assembly name ("a/Foo.dll" gives "Foo").
        /// </summary>
        internal static string GetAssemblyName(string aName)
        {
            string lName = Path.GetFileName(aName);
            string lExtension = Path.GetExtension(lName).ToLowerInvariant();
            // Only .dll and .exe are stripped, case-insensitively, so "Foo.Bar" stays "Foo.Bar".
            return lExtension == ".dll" || lExtension == ".exe" ? Path.GetFileNameWithoutExtension(lName) : lName;
        }

        internal static Assembly FindLoaded(string aName)
        {
            string lName = GetAssemblyName(aName);
            // Gives the first match that GetAssemblies returns, or null when none is loaded.
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => string.Equals(a.GetName().Name, lName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
