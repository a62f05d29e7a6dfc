/*
 * Finishes DiagramItem conversion after loading. For each converted IDiagramItem, PostConvert
 * looks up the values CacheDiagramItemModelInfos recorded under the item's original Guid and
 * writes Position, ZIndex and Size back onto the item. It then syncs the item's index and layer
 * with its parent. Convert and CustodianConvert throw NotSupportedException, so PostConvert does
 * all the work, and it reads the static CacheDiagramItemModelInfos.Instance, so that converter
 * must exist and have run Convert first.
 */
using Elravo.Tools.StaticUtils;
using Elravo.Data;
using ZalreZo.StaticUtils;
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.Wpf.Framework.Diagram.Model;
using Elravo.Wpf.Framework.Diagram.Serialization.Converter;
using Elravo.Wpf.Framework.Graph.Custodians;
using Elravo.Wpf.Framework.Graph.Interfaces.SettingsTypes;
using ZenreLio.General;
using ZenreLio.General.VersionConverters;
using ZenreLio.Worlds;
using Elravo.Wpf.Framework.Diagram.Model.Custodians;
using Elravo.ModelFramework.VersionConversion;

namespace ZenreLio.General.VersionConverters
{
    [VersionConverter(typeof(IDiagramItem))]
    public class RelocateDiagramItemModelInfos : IVersionConverter
    {
        /// <summary>
        /// Spot types start from version 2; every other IDiagramItem type starts from version 1.
        /// </summary>
        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            if (aTypeInfo.DotNetType == typeof(Spot))
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// The target is one above the loaded version, for example a type loaded at version 2
        /// converts to 3.
        /// </summary>
        public int GetToVersion(TypeInfo aTypeInfo)
        {
            return aTypeInfo.LoadedVersion + 1;
        }

        public int MaxFromSaveFileVersion
        {
            get { return 45; }
        }

        public Elravo.Tools.StaticUtils.TypeInfo TargetType
        {
            get { return null; }
        }

        public Elravo.ModelFramework.VersionConversion.ConversionPasses PerformedPasses
        {
            get { return ConversionPasses.FieldConversion; }
        }

        public Elravo.ModelFramework.Serialization.ConverterContext.Contexts SerializationContexts
        {
            get { return Elravo.ModelFramework.Serialization.ConverterContext.Contexts.XmlSaveArtifact; }
        }

        public bool IsPersistencyRelevant
        {
            get { return true; }
        }

        public bool ExactFosterlingTypeMatch
        {
            get { return false; }
        }

        public bool ReadOnly
        {
            get { return false; }
        }

        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            throw new System.NotSupportedException();
        }

        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            IDiagramItem lModel = (IDiagramItem)aModel;
            // The cache is keyed by original Guid, so the item's current Id is mapped back before
            // the lookup.
            System.Guid lOriginalId = Elravo.Tools.IDs.InstanceIdManager.GetOriginalGuid(lModel.Id);
            CacheDiagramItemModelInfos.Cache lCache;
            // The item's geometry is overwritten only when the check passes; otherwise the missing
            // entry is reported and the current values stay.
            if (DebugUtils.Verify(CacheDiagramItemModelInfos.Instance.Caches.TryGetValue(lOriginalId, out lCache), "Missing cache, inform KeMo!"))
            {
                lModel.Position = lCache.Position;
                lModel.ZIndex = lCache.ZIndex;
                lModel.Size = lCache.Size;
            }

            // Only a parent implementing IModelWithChildrenInfos is synced; a missing or other
            // parent skips both calls.
            IModelWithChildrenInfos lParentModel = (lModel as IHierarchicalModel).Parent as IModelWithChildrenInfos;
            if (lParentModel != null)
            {
                DiagramItemCustodian.SyncOwner(lParentModel, lModel, DiagramItemCustodian.SyncDataType.Index);
                DiagramItemCustodian.SyncOwner(lParentModel, lModel, DiagramItemCustodian.SyncDataType.Layer);
            }

            // No log entries are produced.
            return new List<IConverterLogEntryAction>();
        }

        public List<Elravo.ModelFramework.VersionConversion.IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            throw new System.NotSupportedException();
        }

        public void ClearCache()
        {
        }
    }
}
