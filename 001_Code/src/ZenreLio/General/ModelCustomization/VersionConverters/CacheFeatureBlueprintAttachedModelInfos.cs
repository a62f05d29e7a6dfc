/*
 * Version converter for type version 1 to 2 that saves trait positions from the old data before
 * the base conversion runs. It reads the single Parent value as the old blueprint Guid, pairs the
 * TraitPositions key and value entries by index into a new Cache, and files that Cache under the
 * Guid. Other code can read the results through Caches or the static Instance, and ClearCache
 * empties them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;

namespace ZenreLio.General.ModelCustomization.VersionConverters
{
    /// <summary>
    /// Version converter of feature blueprint attached model info. Gets called first, before the relocation takes care of the parent.
    /// </summary>
    [VersionConverterBackward("0:ZenreLio:ZenreLio.General.ModelCustomization::FeatureBlueprintAttachedModel")]
    public class CacheFeatureBlueprintAttachedModelInfos : DefaultVersionConverter
    {
        #region Hides

        /// <summary>
        /// The constructor sets this, so it refers to the most recently built converter.
        /// </summary>
        public static CacheFeatureBlueprintAttachedModelInfos Instance { get; set; }

        public CacheFeatureBlueprintAttachedModelInfos()
        {
            Instance = this;
        }

        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override TypeInfo TargetType
        {
            get { return FeatureBlueprintAttachedModelDummy.StaticTypeInfo; }
        }

        /// <summary>
        /// Caches data only when Parent has exactly one proxy entry. With no entry or several, the
        /// model just goes through the base conversion.
        /// </summary>
        public override List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            // Get TraitPositions data
            List<ProxyConversionInfo> vParentInfos;
            if (aFromPropertyContainer.Proxy.TryGetProxyInfos(aModel, "Parent", out vParentInfos) && vParentInfos.Count == 1)
            {
                Guid vOldFeatureBlueprintGuid = (Guid)vParentInfos[0].ProxyValue;

                // A later model with the same parent Guid replaces the earlier Cache instead of
                // merging with it.
                Cache vTempCache = mCaches[vOldFeatureBlueprintGuid] = new Cache();

                // Keys and values are paired by index, so both lists must list the entries in the
                // same order. The loop follows the key count.
                var vTraitPositionKeyInfos = aFromPropertyContainer.Proxy.GetProxyInfoIterator(aModel, "${0}.Key{1}$", "TraitPositions").ToList();
                var vTraitPositionValInfos = aFromPropertyContainer.Proxy.GetProxyInfoIterator(aModel, "${0}.Val{1}$", "TraitPositions").ToList();

                for (int i = 0; i < vTraitPositionKeyInfos.Count; ++i)
                {
                    // Store temporarily
                    vTempCache.TraitPositions[(Guid) vTraitPositionKeyInfos[i].ProxyValue] = (Point) vTraitPositionValInfos[i].ProxyValue;
                }
            }

            // The base conversion runs whether or not anything was cached.
            return base.Convert(aModel, aFromPropertyContainer, aToPropertyContainer);
        }

        /// <summary>
        /// Clears the base cache and also every cached blueprint entry.
        /// </summary>
        public override void ClearCache()
        {
            base.ClearCache();
            mCaches.Clear();
        }

        #endregion Hides

        private readonly Dictionary<Guid, Cache> mCaches = new Dictionary<Guid, Cache>();

        public Dictionary<Guid, Cache> Caches
        {
            get { return mCaches; }
        }

        public class Cache
        {
            public Cache()
            {
                TraitPositions = new Dictionary<Guid, Point>();
            }
            public Dictionary<Guid, Point> TraitPositions { get; private set; }
        }
    }
}
