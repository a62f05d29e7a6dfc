/*
 * Package holds one package entry of a manifest and drives its loading. Read fills it from a Qml
 * element node: names, loading group, usage, entry point, properties, native modules, assemblies
 * and package dependencies. CanLoad checks system dependencies, LoadPackage then loads native
 * modules into the manifest's shared registry, loads assemblies and initializes the entry class,
 * and UnloadPackage reverses the entry-class and native-module steps. mLoadable starts true and
 * can be cleared by Read or CanLoad, and LoadPackage checks it; mLoaded, set at the end of
 * LoadPackage, gates UnloadPackage.
 */
using System;
using System.Collections.Generic;
using ZalreZo.Bootstrapping;
using ZalreZo.Data;
using ZalreZo.Qml;

namespace ZalreZo.Manifests.Data
{
  /// <summary>
  /// Package describes a set of files that shall be loaded at the start of
  /// an Elravo.Box application.
  /// </summary>
  public class Package : DependencyItem<Package>, IEquatable<Package>,
                         IComparable
  {
    #region Fields

    /// <summary>
    /// Read fills this with PackageDependency items, while CanLoad only evaluates entries that are
    /// SystemDepencency.
    /// </summary>
    private readonly List<PackageDependencyBase> mDependencies;

    private readonly List<NativeModule>          mNativeModules;

    private readonly List<PackageAssembly>       mAssemblies;

    private readonly ManifestBase                mManifest;
    private          bool                        mLoadable;
    private          bool                        mLoaded;

    private          IPackageHandle              mPackageHandle;

    #endregion Fields

    #region properties

    /// <summary>
    /// Load group used for sorting during organization of loadable packages.
    /// </summary>
    public PackageLoadingGroup LoadingGroup { get; set; }

    /// <summary>
    /// Use property = { Mandatory | Optional }.
    /// </summary>
    public PackageUsage Use { get; set; }

    /// <summary>
    /// The display name of the package. It used during load progress display.
    /// </summary>
    public string DisplayName { get; set; }

    /// <summary>
    /// Well-defined application package name constrained by language: [a-z][a-z0-9_]*.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Class that serves as an entry point to the package.
    /// </summary>
    public EntryPoint EntryClass { get; protected set; }

    public List<PackageDependencyBase> Dependencies
    {
      get { return mDependencies; }
    }

    /// <summary>
    /// List of native modules that belong to the package.
    /// </summary>
    public List<NativeModule> NativeModules
    {
      get { return mNativeModules; }
    }

    public List<PackageAssembly> Assemblies
    {
      get { return mAssemblies; }
    }

    public ManifestBase Manifest
    {
      get { return mManifest; }
    }

    public bool Loadable
    {
      get { return mLoadable; }
    }

    public bool Loaded
    {
      get { return mLoaded; }
    }

    public ILogger Logger
    {
      get { return mManifest.Logger; }
    }
    #endregion

    public PropertyDictionary Properties { get; private set; }

    #region Constructors

    public Package(ManifestBase aManifest)
    {
      mDependencies = new List<PackageDependencyBase>();
      mNativeModules = new List<NativeModule>();
      mAssemblies = new List<PackageAssembly>();
      Properties = new PropertyDictionary();
      mManifest = aManifest;
      mLoadable = true;
    }
    #endregion Constructors

    #region Public methods

    /// <summary>
    /// Orders packages by the integer value of LoadingGroup. A null or non-Package argument returns
    /// -1, and two distinct packages in the same group compare as 0 even though Equals treats them
    /// as different.
    /// </summary>
    int IComparable.CompareTo(object aOther)
    {
      var lOther = aOther as Package;
      if (lOther == null)
        return -1;
      if (ReferenceEquals(this, lOther))
        return 0;
      return ((int)LoadingGroup).CompareTo((int)lOther.LoadingGroup);
    }

    /// <summary>
    /// Equality is reference identity only, so two packages with the same Name are not equal.
    /// </summary>
    public bool Equals(Package aOther)
    {
      return ReferenceEquals(this, aOther);
    }

    public bool CanLoad()
    {
      var lCanLoad = true;
      foreach (PackageDependencyBase lDep in mDependencies)
      {
        var lSysDep = lDep as SystemDepencency;
        if (lSysDep != null)
        {
          // Because of the short-circuiting &&, once one dependency fails, DependencyMet is no
          // longer called for later dependencies.
          lCanLoad = lCanLoad && lSysDep.DependencyMet();
        }
      }
      // A mandatory package with an unmet dependency also gets false back, but only an optional
      // package is marked unloadable here.
      if (!lCanLoad && Use == PackageUsage.Optional)
        mLoadable = false;
      return lCanLoad;
    }

    public void Read(QmlElementNode aNode)
    {
      Name = aNode.Attributes["Name"];
      // LoadingGroup defaults to "Application" and Use defaults to "Optional". LoadingGroup is
      // parsed case-sensitively and Use case-insensitively, and an unknown value makes Enum.Parse
      // throw.
      var lLoadingGroup = aNode.Attributes["LoadingGroup", "Application"];
      var lUse = aNode.Attributes["Use", "Optional"];

      LoadingGroup = (PackageLoadingGroup)Enum.Parse(typeof(PackageLoadingGroup), lLoadingGroup);
      Use = (PackageUsage)Enum.Parse(typeof(PackageUsage), lUse, true);
      DisplayName = aNode["DisplayName", "Value", Name];

      QmlElementNode lEntryClassNode = aNode.SelectSingleNode("EntryPoint");
      if (lEntryClassNode != null)
      {
        EntryClass = new EntryPoint(this.Logger);
        EntryClass.Read(lEntryClassNode);
      }
      QmlNodeList lNodes = aNode.SelectNodes("Properties/Property");
      foreach (QmlElementNode lPropNode in lNodes)
      {
        Properties[lPropNode.Attributes["Name"]] = lPropNode.Attributes["Value"];
      }

      // Iterate over the native modules
      lNodes = aNode.SelectNodes("NativeModules/Module");
      foreach (QmlElementNode lModuleNode in lNodes)
      {
        var lModule = new NativeModule(this);
        // The module is added to the list before its Read runs, so it stays listed even if Read
        // throws.
        NativeModules.Add(lModule);
        lModule.Read(lModuleNode);
      }
      //Iterate over assemblies
      lNodes = aNode.SelectNodes("Assemblies/Assembly");
      foreach (QmlElementNode lAssemblyNode in lNodes)
      {
        var lAssembly = new PackageAssembly(this);
        Assemblies.Add(lAssembly);
        lAssembly.Read(lAssemblyNode);
      }

      //Iterate over dependencies
      lNodes = aNode.SelectNodes("Dependencies/PackageDependency");
      foreach (QmlElementNode lDepNode in lNodes)
      {
        var lDep = new PackageDependency(this);
        Dependencies.Add(lDep);
        lDep.Read(lDepNode);
      }

      if (Use == PackageUsage.Optional)
      {
        // An optional package with a Switch attribute stays loadable only when that switch is on
        // the command line; an empty or missing Switch leaves it loadable.
        string lSwitchName = aNode.Attributes["Switch", string.Empty];
        if (lSwitchName != string.Empty && !CommandLineParams.HasSwitch(lSwitchName))
          mLoadable = false;
      }
    }

    public void LoadPackage()
    {
      // A package cleared by Read or CanLoad returns here without loading anything and stays not
      // Loaded.
      if (!mLoadable)
        return;

      mManifest.Logger.Trace("Loading Package: {0} ({1})", DisplayName, Name);

      foreach (NativeModule lNmod in NativeModules)
      {
        // The manifest's registry is shared by all packages and keyed by module name, so a module
        // already registered is skipped. Only modules that load successfully are added, and a
        // failed optional module is ignored, while a failed mandatory one triggers FatalExit.
        if (!Manifest.NativeModules.ContainsKey(lNmod.Name))
        {
          if (lNmod.LoadModule())
          {
            Manifest.NativeModules.Add(lNmod.Name, lNmod);
          }
          else if (lNmod.Mandatory)
          {
            Manifest.FatalExit("Elravo.Bootstrap.DllMissing",
                               "Required native module '{0}' could not be loaded", lNmod.FullName);
          }
        }
      }
      foreach (PackageAssembly lAsmbly in Assemblies)
      {
        lAsmbly.LoadAssembly();
      }
      if (EntryClass != null)
      {
        // If the entry class does not implement IPackageHandle, only a fatal message is logged and
        // the package is still marked Loaded below.
        mPackageHandle = EntryClass.CreateTarget() as IPackageHandle;
        if (mPackageHandle != null)
        {
          this.Logger.Trace("Calling 'InitializePackage'");
          mPackageHandle.InitializePackage();
        }
        else
          this.Logger.Fatal("Class does not implement 'IPackageHandle'");
      }
      mLoaded = true;
    }

    public void UnloadPackage()
    {
      if (!mLoaded)
      {
        return;
      }
      this.Logger.Trace("starting to unload package: {0} ({1})", DisplayName, Name);
      if (mPackageHandle != null)
      {
        this.Logger.Trace("calling 'DeinitializePackage'");
        mPackageHandle.DeinitializePackage();
      }
      // Native modules are unloaded in the reverse of their listed order.
      for (int lNc = NativeModules.Count - 1; lNc >= 0; lNc--)
      {
        NativeModule lNmod = NativeModules[lNc];
        lNmod.UnloadModule();
      }
      this.Logger.Trace("package: {0} ({1}) unloaded", DisplayName, Name);
      mLoaded = false;
    }

    #endregion Public methods          
  }
}
