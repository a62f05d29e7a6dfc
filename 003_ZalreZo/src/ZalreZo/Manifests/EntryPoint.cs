/*
 * Holds the assembly and class names read from a manifest element and, on request, finds that
 * class by reflection and creates an instance with its parameterless constructor. Read must run
 * before CreateTarget, which works only from the two stored names and turns every failure into a
 * logged null.
 */
using System;
using System.Linq;
using System.Reflection;
using ZalreZo.Manifests.Data;
using ZalreZo.Qml;

namespace ZalreZo.Manifests
{
    /// <summary>
    /// Class named in a manifest (<c>&lt;EntryPoint Assembly=".." Class=".."/&gt;</c>), created by reflection.
    /// </summary>
    public class EntryPoint
    {
        private readonly ILogger mLogger;
        private string mAssemblyName;
        private string mClassName;

        public EntryPoint(ILogger aLogger)
        {
            mLogger = aLogger;
        }

        public void Read(QmlElementNode aNode)
        {
            mAssemblyName = aNode.Attributes["Assembly"];
            mClassName = aNode.Attributes["Class"];
        }

        /// <summary>
        /// Creates an instance of the class; null (logged) if that fails.
        /// </summary>
        public object CreateTarget()
        {
            try
            {
                Type lType;
                // Without an assembly name, every assembly already loaded in the app domain is
                // searched, and the first one that knows the class wins.
                if (string.IsNullOrEmpty(mAssemblyName))
                {
                    lType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(mClassName)).FirstOrDefault(t => t != null);
                }
                else
                {
                    // An already loaded package assembly is preferred, and only otherwise is one
                    // loaded by the name PackageAssembly derives; GetType with true throws rather
                    // than returning null.
                    Assembly lAssembly = PackageAssembly.FindLoaded(mAssemblyName) ?? Assembly.Load(PackageAssembly.GetAssemblyName(mAssemblyName));
                    lType = lAssembly.GetType(mClassName, true);
                }

                if (lType == null)
                    throw new TypeLoadException($"Class '{mClassName}' not found");

                return Activator.CreateInstance(lType);
            }
            catch (Exception lEx)
            {
                mLogger.DumpException(lEx, "Failed to create entry point '{0}' of assembly '{1}'", mClassName, mAssemblyName);
                return null;
            }
        }
    }
}
