using System;
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;

namespace ZenreLio.General.ModelCustomization.VersionConverters
{
    /// <summary>
    /// Version converter of feature blueprint attached model info. Does the relocation.
    /// </summary>
    [VersionConverter(typeof(FeatureBlueprint))]
    public class RelocateFeatureBlueprintAttachedModelInfos : IVersionConverter
    {
        #region Hides

        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public int GetToVersion(TypeInfo aTypeInfo)
        {
            // The target is always one version above the loaded one, whatever that is.
            return aTypeInfo.LoadedVersion + 1;
        }

        public int MaxFromSaveFileVersion
        {
            // Applies only to save files up to version 45.
            get { return 45; }
        }

        public TypeInfo TargetType
        {
            get { return null; }
        }

        public ConversionPasses PerformedPasses
        {
            get { return ConversionPasses.PostConvert; }
        }

        public ConverterContext.Contexts SerializationContexts
        {
            get { return ConverterContext.Contexts.ElravoProjectLoaded; }
        }

        public bool IsPersistencyRelevant
        {
            get { return true; }
        }

        public bool ExactFosterlingTypeMatch
        {
            get { return true; }
        }

        public bool ReadOnly
        {
            get { return false; }
        }

        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            // Only the PostConvert pass is performed, so this entry point is never meant to be
            // reached.
            throw new NotSupportedException();
        }

        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            FeatureBlueprint vFeatureBlueprint = (FeatureBlueprint) aModel;

            // Get the cache
            Guid vOldFeatureBlueprintGuid = InstanceIdManager.GetOriginalGuid(vFeatureBlueprint.Id);
            CacheFeatureBlueprintAttachedModelInfos.Cache vCache;
            // If the cache is missing, nothing is copied and an empty log is still returned.
            if (DebugUtils.Verify(CacheFeatureBlueprintAttachedModelInfos.Instance.Caches.TryGetValue(vOldFeatureBlueprintGuid, out vCache), "Missing cache, inform MaxM!"))
            {
                foreach (var vMapping in vCache.TraitPositions)
                {
                    // Cached trait keys are old guids and are mapped to their permanent ones.
                    // Existing entries with the same reference are overwritten.
                    var vId = InstanceIdManager.MapPermanentGuid(vMapping.Key);
                    vFeatureBlueprint.TraitPositions[new ModelReference<TraitOverride>(vId)] = vMapping.Value;
                }
            }

            return new List<IConverterLogEntryAction>();
        }

        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Nothing to clear here. The cache lives in CacheFeatureBlueprintAttachedModelInfos.
        /// </summary>
        public void ClearCache()
        {
        }

        #endregion Hides
    }
}
