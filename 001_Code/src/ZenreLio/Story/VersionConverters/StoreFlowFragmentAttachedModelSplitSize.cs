/*
 * Moves the asset strip split height of FlowFragmentAttachedModel records onto their parent
 * FlowFragment in two steps. CacheFlowFragmentAttachedModelInfos is bound backward to the attached
 * model name and targets FlowFragmentAttachedModelDummy. During Convert it records the height in a
 * dictionary keyed by the parent's Guid. RelocateFlowFragmentAttachedModelInfos later runs in the
 * post-convert pass for FlowFragment, reaches the dictionary through the static Instance and sets
 * AttachmentsStripSplitHeight. The cache has to be filled before that pass and is emptied by
 * ClearCache on the cache converter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;

namespace ZenreLio.Story.VersionConverters
{
    /// <summary>
    /// Conversion model type returned as TargetType by the cache converter. It carries only its
    /// type info.
    /// </summary>
    public class FlowFragmentAttachedModelDummy : ConversionModelDummy
    {
        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get { return sTypeInfo; }
        }

        /// <summary>
        /// The static accessor shares sTypeInfo with the instance property, so TargetType can be
        /// read without creating an instance.
        /// </summary>
        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get { return sTypeInfo; }
        }

        #region static fields

        // BEGIN -- precooked code: please do not modify -- // hash:2fd4547abe6844fb119e5b00c238342e
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(FlowFragmentAttachedModelDummy));
        // END -- precooked code: please do not modify -- //

        #endregion static fields
    }

    /// <summary>
    /// The source type is named by a string rather than a typeof expression.
    /// </summary>
    [VersionConverterBackward("0:ZenreLio:ZenreLio.Story::FlowFragmentAttachedModel")]
    public class CacheFlowFragmentAttachedModelInfos : DefaultVersionConverter
    {
        #region properties

        /// <summary>
        /// Assigned in the constructor, so the last converter built is the one whose cache the
        /// relocate converter reads.
        /// </summary>
        public static CacheFlowFragmentAttachedModelInfos Instance { get; set; }
        public Dictionary<Guid, Cache> Caches { get { return mCaches; } }

        #endregion properties

        #region fields

        /// <summary>
        /// Maps each parent Guid to one cached height. Repeated parents keep the last value
        /// written.
        /// </summary>
        private readonly Dictionary<Guid, Cache> mCaches = new Dictionary<Guid, Cache>();

        #endregion fields

        #region construction

        public CacheFlowFragmentAttachedModelInfos()
        {
            Instance = this;
        }

        #endregion construction

        #region interface implementation

        /// <param name="aTypeInfo"> this is given from FORWARD from a loaded file </param>
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 2; // 2
        }

        /// <param name="aTypeInfo"> NEW version this should be converted to </param>
        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 3; // 2 -> 3
        }

        public override TypeInfo TargetType
        {
            get { return FlowFragmentAttachedModelDummy.StaticTypeInfo; }
        }

        public override List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            // Get Parent
            List<ProxyConversionInfo> lInfos;
            // Caching requires the Parent proxy to resolve to exactly one entry. Otherwise the
            // record only gets the base conversion.
            if (aFromPropertyContainer.Proxy.TryGetProxyInfos(aModel, "Parent", out lInfos) && lInfos.Count == 1)
            {
                // getting Content Split size
                double lSplitHeight = (double)aFromPropertyContainer.Properties["AssetStripSplitHeight"].Value;

                // adding info to cache
                // we operate on original ID here and search the cache for it, that's why we need the original id.. don't change it to <Id.Id>
                mCaches[(Guid)lInfos[0].ProxyValue] = new Cache { SplitHeight = lSplitHeight };
            }

            // The base conversion runs after caching, and also when nothing was cached.
            return base.Convert(aModel, aFromPropertyContainer, aToPropertyContainer);
        }

        public override void ClearCache()
        {
            base.ClearCache();
            // After this the dictionary is empty, so later FlowFragment lookups fail.
            mCaches.Clear();
        }

        #endregion interface implementation

        #region nested types

        public class Cache
        {
            public double SplitHeight { get; set; }
        }

        #endregion nested types
    }

    [VersionConverter(typeof(FlowFragment))]
    public class RelocateFlowFragmentAttachedModelInfos : IVersionConverter
    {
        #region interface implementation

        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            // The from version is constant at 1, and the to version is derived from the loaded
            // version.
            return 1; // const at this point as Flow fragment is 0
        }

        public int GetToVersion(TypeInfo aTypeInfo)
        {
            // For example, a FlowFragment loaded at version 1 is converted to version 2.
            return aTypeInfo.LoadedVersion + 1;
        }

        public int MaxFromSaveFileVersion
        {
            get { return 45; }
        }

        public TypeInfo TargetType
        {
            get { return null; }
        }

        public ConversionPasses PerformedPasses
        {
            // Only the post-convert pass is declared, and the Convert and CustodianConvert members
            // throw NotImplementedException.
            get { return ConversionPasses.PostConvert; }
        }

        public ConverterContext.Contexts SerializationContexts
        {
            get { return ConverterContext.Contexts.Runtime; }
        }

        public bool IsPersistencyRelevant
        {
            get { return true; }
        }

        public bool ExactFosterlingTypeMatch
        {
            get { return true; }
        }

        public bool ReadOnly { get { return false; } }

        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            // not interested in 
            throw new NotImplementedException();
        }

        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            FlowFragment lDialog = (FlowFragment)aModel;
            // The original Guid is used because the cache keys are the parent Guids stored before
            // conversion.
            Guid lOriginId = InstanceIdManager.GetOriginalGuid(lDialog.Id);

            // retrieve information from cache
            CacheFlowFragmentAttachedModelInfos.Cache lCache;
            // If the lookup fails, Verify receives false and the split height keeps its current
            // value.
            if (DebugUtils.Verify(CacheFlowFragmentAttachedModelInfos.Instance.Caches.TryGetValue(lOriginId, out lCache), "Missing cache, inform MoLu!"))
            {
                // set the cached value
                lDialog.AttachmentsStripSplitHeight = lCache.SplitHeight;
            }


            // An empty list is returned because the relocation writes no log entries.
            return new List<IConverterLogEntryAction>();
        }

        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            // not interested in 
            throw new NotImplementedException();
        }

        /// <summary>
        /// Nothing to do. Other converters clear their caches.
        /// </summary>
        public void ClearCache()
        {
        }

        #endregion interface implementation
    }
}
