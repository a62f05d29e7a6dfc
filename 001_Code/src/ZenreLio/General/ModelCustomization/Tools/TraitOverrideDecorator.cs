/*
 * Decorator trait override tied to a FeatureOverrideDecorator parent: it takes its owner diagram
 * item from that parent and its project partition from the owner, and stores neither. Each
 * instance gets a temporary id and starts on the Model trait layer. FeatureBaseTrait follows
 * BaseTrait two steps, to the trait that the base trait itself is built on.
 */
namespace ZenreLio.General.ModelCustomization.Tools
{
    using ZenreLio.General.ModelCustomization;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Attributes;
    using Elravo.ModelFramework.ProjectPartitioning;
    using Elravo.ModelFramework.ReferencingCache;
    using Elravo.ModelFramework.Schema;
    using Elravo.ModelFramework.Utils;
    using Elravo.Tools.IDs;
    using Elravo.Tools.StaticUtils;
    using ZalreZo;
    using System;

    [TransientModel, OmitMacroOrderCreation, ClassId((ushort) 142)]
    public class TraitOverrideDecorator : TraitOverride, IDecorator, IBusinessModel, ILegacyHierarchicalModel, IModelWithParent, Elravo.ModelFramework.Events.IModelUnchainingHandler, Elravo.ModelFramework.Events.IModelChainedHandler, ICParent, IModelWithProjectPartition, IQueryableModel, IBaseModelBase, IModelBase, IPublicPropertyChangedRaiser, System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging, IDisposable, Elravo.ModelFramework.Events.IModelDeletedHandler, Elravo.ModelFramework.Events.IModelDeletingHandler, IQueryable, ICProjectPartition, IContract
    {
        private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sTraitOverrideInterfaceSchema = null;
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (TraitOverrideDecorator));

        public TraitOverrideDecorator()
        {
            // The layer is set in custodian mode during construction, so every decorator starts as
            // TraitLayers.Model before any caller touches it.
            this.DoInCustodianMode((Action<TraitOverrideDecorator>) (m => m.TraitLayer = TraitOverride.TraitLayers.Model));
        }

        public override ulong CreateNewId()
        {
			// Ids come from InstanceIdManager's temporary sequence rather than from
			// TraitOverride's CreateNewId.
			return InstanceIdManager.GetNextTemporaryId();
        }

        [TransientModelProperty]
        public new ModelReference<TraitBase> BaseTrait
        {
            get { return base.BaseTrait; }
            set { base.BaseTrait = value; }
        }

        [TransientModelProperty]
        public ModelReference<DiagramItem> Owner
        {
            get
            {
                // The parent must be a FeatureOverrideDecorator or the cast throws; with no parent
                // an empty reference is returned.
                if (this.Parent != null)
                    return ((FeatureOverrideDecorator) this.Parent).Owner;
                return new ModelReference<DiagramItem>();
            }
        }

        [TransientModelProperty]
        public override ModelReference<Elravo.ModelFramework.ProjectPartitioning.ProjPartitionModel> ProjectPartition
        {
            get
            {
                // If the owner reference resolves to no model, an empty partition reference is
                // returned; assignments are ignored because the value is always derived from the
                // owner.
                DiagramItem ownerAsFlowObject = this.Owner.Model;
                if (ownerAsFlowObject != null)
                    return ownerAsFlowObject.ProjectPartition;
                return new ModelReference<Elravo.ModelFramework.ProjectPartitioning.ProjPartitionModel>();
            }
            set
            {
                /* leave empty */
            }
        }

        [TransientModelProperty]
        public ModelReference<TraitOverride> FeatureBaseTrait
        {
            get
            {
                // BaseTrait must resolve to a TraitOverride. If this decorator's base trait is T1
                // and T1.BaseTrait points at T2, the result is a new reference to T2's id, built
                // fresh on each read.
                return new ModelReference<TraitOverride>(((TraitOverride) this.BaseTrait.Model).BaseTrait.Id);
            }
        }

        [TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema
        {
            get { return sClassSchema; }
        }

        [TransientModelProperty]
        public override IInterfaceSchema TraitOverrideInterfaceSchema
        {
            get { return sTraitOverrideInterfaceSchema; }
        }

        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get { return sTypeInfo; }
        }

        [TransientModelProperty]
        public static new TypeInfo StaticTypeInfo
        {
            get { return sTypeInfo; }
        }
    }
}
