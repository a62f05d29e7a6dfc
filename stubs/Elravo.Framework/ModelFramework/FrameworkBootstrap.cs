// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;
using ZalreZo.Bootstrapping;
using ZalreZo.Manifests;

namespace Elravo.ModelFramework
{
    /// <summary>Start-up of the framework for the model assemblies of the host.</summary>
    public static class FrameworkBootstrap
    {
        private static readonly HashSet<Assembly> sInitialized = new HashSet<Assembly>();

        /// <summary>Runs the [RunClassConstructorOnStartUp] class constructors, fills the schema statics and registers the custodians.</summary>
        public static void Initialize(params Assembly[] aModelAssemblies)
        {
            List<Assembly> vAssemblies;
            lock (sInitialized)
            {
                vAssemblies = new[] { typeof(FrameworkBootstrap).Assembly }.Concat(aModelAssemblies ?? new Assembly[0]).Where(aA => aA != null && sInitialized.Add(aA)).ToList();
            }
            foreach (Type vType in vAssemblies.SelectMany(GeneralUtils.GetLoadableTypes).Where(aT => aT.IsDefined(typeof(RunClassConstructorOnStartUpAttribute), false)))
            {
                RunClassConstructor(vType);
            }
            RunClassConstructor(typeof(MacroOrder.MacroOrderManager));
            SchemaRegistry.Instance.Fill(vAssemblies);
            Custodians.Instance.Register(vAssemblies);
        }

        internal static void RunClassConstructor(Type aType)
        {
            try
            {
                RuntimeHelpers.RunClassConstructor(aType.TypeHandle);
            }
            catch (Exception vException)
            {
                ApplicationManifest.GetLogger().DumpException(vException, "Class constructor of {0} failed", aType.FullName);
            }
        }
    }
}
