// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework.Serialization;
using Elravo.Tools.StaticUtils;
using TypeInfo = Elravo.Tools.StaticUtils.TypeInfo;

namespace Elravo.ModelFramework.VersionConversion
{
    /// <summary>Finds the converters by attribute (one instance per class and load) and chains them from a stored version to the class's [Version].</summary>
    internal sealed class ConversionRunner
    {
        private readonly List<KeyValuePair<Type, IVersionConverter>> mForward = new List<KeyValuePair<Type, IVersionConverter>>();
        private readonly List<KeyValuePair<string, IVersionConverter>> mBackward = new List<KeyValuePair<string, IVersionConverter>>();
        private readonly List<IVersionConverter> mInstances = new List<IVersionConverter>();
        private readonly HashSet<TypeInfo> mTouchedTypes = new HashSet<TypeInfo>();
        private readonly int mSaveFileVersion;
        private readonly ConverterContext.Contexts mContext;

        public ConversionRunner(int aSaveFileVersion, ConverterContext.Contexts aContext)
        {
            mSaveFileVersion = aSaveFileVersion;
            mContext = aContext;
            foreach (Type vType in AppDomain.CurrentDomain.GetAssemblies().SelectMany(GeneralUtils.GetLoadableTypes)
                .Where(aT => aT.IsClass && !aT.IsAbstract && typeof(IVersionConverter).IsAssignableFrom(aT) && aT.GetConstructor(Type.EmptyTypes) != null))
            {
                VersionConverterAttribute[] vForward = (VersionConverterAttribute[])Attribute.GetCustomAttributes(vType, typeof(VersionConverterAttribute), false);
                VersionConverterBackwardAttribute[] vBackward = (VersionConverterBackwardAttribute[])Attribute.GetCustomAttributes(vType, typeof(VersionConverterBackwardAttribute), false);
                if (vForward.Length == 0 && vBackward.Length == 0)
                {
                    continue;
                }
                IVersionConverter vConverter;
                try
                {
                    vConverter = (IVersionConverter)Activator.CreateInstance(vType);
                }
                catch (Exception vException)
                {
                    Log.DumpException(vException.InnerException ?? vException, "Version converter {0} could not be created", vType.FullName);
                    continue;
                }
                mInstances.Add(vConverter);
                mForward.AddRange(vForward.Select(aA => new KeyValuePair<Type, IVersionConverter>(aA.Type, vConverter)));
                mBackward.AddRange(vBackward.Select(aA => new KeyValuePair<string, IVersionConverter>(aA.TypeKey, vConverter)));
            }
        }

        public List<string> LogLines { get; } = new List<string>();

        private static ZalreZo.ILogger Log
        {
            get { return ZalreZo.Manifests.ApplicationManifest.GetLogger(); }
        }

        private bool Applies(IVersionConverter aConverter)
        {
            return (aConverter.MaxFromSaveFileVersion <= 0 || mSaveFileVersion <= aConverter.MaxFromSaveFileVersion) && (aConverter.SerializationContexts & mContext) != 0;
        }

        /// <summary>Backward converters of a stored type key whose class is gone (matched on "Namespace::Name" when the assembly part differs).</summary>
        public List<IVersionConverter> GetBackwardConverters(string aTypeKey)
        {
            string vName = NameOf(aTypeKey);
            return mBackward.Where(aE => aE.Key == aTypeKey || NameOf(aE.Key) == vName).Select(aE => aE.Value).Distinct().Where(Applies).ToList();
        }

        private static string NameOf(string aTypeKey)
        {
            int vIndex = aTypeKey.IndexOf(':', aTypeKey.IndexOf(':') + 1);
            return vIndex < 0 ? aTypeKey : aTypeKey.Substring(vIndex + 1);
        }

        private IEnumerable<IVersionConverter> Candidates(Type aType)
        {
            return mForward.Where(aE => !(aE.Value is PostLoadStandardVersionConverter) && Fits(aE.Key, aE.Value, aType)).Select(aE => aE.Value).Distinct().Where(Applies);
        }

        private static bool Fits(Type aRegistered, IVersionConverter aConverter, Type aType)
        {
            return aRegistered == aType || ((!aConverter.ExactFosterlingTypeMatch || aRegistered.IsInterface) && aRegistered.IsAssignableFrom(aType));
        }

        /// <summary>The converters that bring a stored object of aTypeInfo from aStoredVersion to the current one, in the order they run; backward converters are given for gone types.</summary>
        public List<IVersionConverter> Chain(TypeInfo aTypeInfo, int aStoredVersion, List<IVersionConverter> aBackward)
        {
            List<IVersionConverter> vResult = new List<IVersionConverter>();
            SetLoadedVersion(aTypeInfo, aStoredVersion);
            IEnumerable<IVersionConverter> vPool = aBackward ?? Candidates(aTypeInfo.DotNetType).ToList();
            // a model already at its class's version still takes the one step Loaded -> Loaded + 1 (post passes without a version change)
            int vTarget = aBackward != null ? int.MaxValue : Math.Max(aTypeInfo.Version, aStoredVersion + 1);
            int vCurrent = aStoredVersion;
            while (vCurrent < vTarget)
            {
                List<Tuple<IVersionConverter, int, int>> vStep = new List<Tuple<IVersionConverter, int, int>>();
                foreach (IVersionConverter vConverter in vPool.Where(aC => !vResult.Contains(aC)))
                {
                    try
                    {
                        int vFrom = vConverter.GetFromVersion(aTypeInfo);
                        int vTo = vConverter.GetToVersion(aTypeInfo);
                        if (vFrom <= vCurrent && vCurrent < vTo)
                        {
                            vStep.Add(Tuple.Create(vConverter, vFrom, vTo));
                        }
                    }
                    catch (ArgumentException)
                    {
                        // the converter does not handle this type
                    }
                }
                if (vStep.Count == 0)
                {
                    break;
                }
                vResult.AddRange(vStep.OrderBy(aS => aS.Item2).ThenBy(aS => aS.Item3).Select(aS => aS.Item1));
                vCurrent = vStep.Min(aS => aS.Item3);
            }
            return vResult;
        }

        /// <summary>Post-load converters of a model's type (version independent).</summary>
        public List<IVersionConverter> PostLoadConverters(Type aType)
        {
            return mForward.Where(aE => aE.Value is PostLoadStandardVersionConverter && Fits(aE.Key, aE.Value, aType)).Select(aE => aE.Value).Distinct().Where(Applies).ToList();
        }

        public void SetLoadedVersion(TypeInfo aTypeInfo, int aVersion)
        {
            aTypeInfo.LoadedVersion = aVersion;
            mTouchedTypes.Add(aTypeInfo);
        }

        /// <summary>Field pass: each converter gets the bag the previous one produced.</summary>
        public PropertyContainer Convert(BaseModel aModel, IEnumerable<IVersionConverter> aChain, PropertyContainer aStored)
        {
            PropertyContainer vFrom = aStored;
            foreach (IVersionConverter vConverter in aChain)
            {
                PropertyContainer vTo = vFrom.Clone();
                if (Run(aModel, vConverter, "Convert", () => vConverter.Convert(aModel, vFrom, vTo)))
                {
                    vFrom = vTo;
                }
            }
            return vFrom;
        }

        public void PostConvert(BaseModel aModel, IEnumerable<IVersionConverter> aChain)
        {
            foreach (IVersionConverter vConverter in aChain)
            {
                Run(aModel, vConverter, "PostConvert", () => vConverter.PostConvert(aModel));
            }
        }

        public void CustodianConvert(BaseModel aModel, IEnumerable<IVersionConverter> aChain)
        {
            foreach (IVersionConverter vConverter in aChain)
            {
                Run(aModel, vConverter, "CustodianConvert", () => vConverter.CustodianConvert(aModel));
            }
        }

        /// <summary>Runs one hook; a hook a converter does not provide (NotSupported/NotImplemented) is skipped.</summary>
        private bool Run(BaseModel aModel, IVersionConverter aConverter, string aHook, Func<List<IConverterLogEntryAction>> aHookCall)
        {
            try
            {
                List<IConverterLogEntryAction> vActions = aHookCall();
                if (vActions != null)
                {
                    LogLines.AddRange(vActions.Where(aA => aA != null).Select(aA => aModel + " " + aConverter.GetType().Name + ": " + aA));
                }
                return true;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (NotImplementedException)
            {
                return false;
            }
            catch (Exception vException)
            {
                Log.DumpException(vException, "{0} of {1} failed on {2}", aHook, aConverter.GetType().Name, aModel);
                LogLines.Add(aModel + " " + aConverter.GetType().Name + ": " + aHook + " failed: " + vException.Message);
                return false;
            }
        }

        /// <summary>End of the load: converters forget their caches, types report their current version again.</summary>
        public void Finish()
        {
            foreach (IVersionConverter vConverter in mInstances)
            {
                try
                {
                    vConverter.ClearCache();
                }
                catch (Exception vException)
                {
                    Log.DumpException(vException, "ClearCache of {0}", vConverter.GetType().Name);
                }
            }
            foreach (TypeInfo vTypeInfo in mTouchedTypes)
            {
                vTypeInfo.LoadedVersion = vTypeInfo.Version;
            }
            foreach (string vLine in LogLines)
            {
                Log.Info("Version conversion: {0}", vLine);
            }
        }
    }
}
