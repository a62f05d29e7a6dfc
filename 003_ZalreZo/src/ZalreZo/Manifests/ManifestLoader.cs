/*
 * Parses an application manifest file into an ApplicationManifest. It reads the root attributes
 * and folder first, then the optional entry point, then each package in document order. Only at
 * the end does it publish the result as the shared instance, so a read that throws leaves the
 * previous instance in place.
 */
using ZalreZo.Bootstrapping;
using ZalreZo.Manifests.Data;
using ZalreZo.Qml;
using ZalreZo.StaticUtils;

namespace ZalreZo.Manifests
{
    /// <summary>
    /// Reads an application manifest:
    /// <c>&lt;ApplicationManifest TechnicalName=".." DisplayName=".."&gt;&lt;TextRepository Definition=".."/&gt;
    /// &lt;EntryPoint Assembly=".." Class=".."/&gt;&lt;Packages&gt;&lt;Package ../&gt;&lt;/Packages&gt;&lt;/ApplicationManifest&gt;</c>.
    /// </summary>
    public class ManifestLoader
    {
        /// <summary>
        /// Reads the manifest file and makes it <see cref="ApplicationManifest.Instance"/>.
        /// </summary>
        public void LoadApplicationManifest(string aFilename, Logger.Logger aLog)
        {
            QmlElementNode lRoot = QmlDocument.CreateFromFile(aFilename).SelectSingleNode("ApplicationManifest");
            // A missing root element and an empty TechnicalName both give a null or empty name
            // here, and either one rejects the file.
            string lTechnicalName = lRoot?.Attributes["TechnicalName"];
            if (string.IsNullOrEmpty(lTechnicalName))
                throw new InvalidManifestException();

            var lManifest = new ApplicationManifest
            {
                Logger = aLog,
                BasePath = FileUtils.CleanPath(FileUtils.GetPath(aFilename)),
                TechnicalName = lTechnicalName,
                DisplayName = lRoot.Attributes["DisplayName", lTechnicalName],
                TextRepositoryDefinition = lRoot.SelectSingleNode("TextRepository")?.Attributes["Definition"]
            };

            QmlElementNode lEntryNode = lRoot.SelectSingleNode("EntryPoint");
            if (lEntryNode != null)
            {
                lManifest.EntryPoint = new EntryPoint(aLog);
                lManifest.EntryPoint.Read(lEntryNode);
            }

            // Paths are relative to the root element. Each package is created with the manifest it
            // belongs to and is added only after its own Read succeeds.
            foreach (QmlElementNode lNode in lRoot.SelectNodes("Packages/Package"))
            {
                var lPackage = new Package(lManifest);
                lPackage.Read(lNode);
                lManifest.Packages.Add(lPackage);
            }

            ApplicationManifest.Instance = lManifest;
        }
    }
}
