/*
 * Defines a transient feature override that represents one diagram item's feature and registers
 * itself in a shared tree. The constructor gives it an empty Owner, sets its feature layer to
 * Model through DoInCustodianMode, and hangs it under
 * TraitManagerImpl.Instance.FeatureDecoratorsRoot. Dispose removes it from that root again, so
 * construction and disposal must stay paired. Its project partition is read through Owner, and its
 * blueprint is reached two references down through BaseFeature.
 */
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;
using Elravo.Tools.IDs;

namespace ZenreLio.General.ModelCustomization.Tools
{
    #region Classid
    [ClassId((ushort) 143)]
    #endregion Classid
    #region MacroOrderCreationOmission
    [OmitMacroOrderCreation]
    #endregion MacroOrderCreationOmission
    #region TransientModel
    [TransientModel]
    #endregion TransientModel
    public class FeatureOverrideDecorator : FeatureOverride, IDecorator
    {
        #region IdGeneration
        /// <summary>
        /// Each decorator takes its id from InstanceIdManager's temporary pool.
        /// </summary>
        public override ulong CreateNewId()
        {
            return InstanceIdManager.GetNextTemporaryId();
        }
        #endregion IdGeneration

        #region PublicConstructors
        public FeatureOverrideDecorator()
        {
        		Owner = new ModelFramework.ModelReference<ModelFramework.DiagramItem>();
        		// FeatureLayer is set through DoInCustodianMode rather than by plain assignment,
        		// so the change runs under the custodian handling that helper applies.
        		this.DoInCustodianMode(m => m.FeatureLayer = FeatureOverride.FeatureLayers.Model);



            // The link is set on both sides, Parent and the root's Children, so the decorator
            // stays reachable from the root until Dispose removes it.
            Parent = TraitManagerImpl.Instance.FeatureDecoratorsRoot;
            TraitManagerImpl.Instance.FeatureDecoratorsRoot.Children.Add(this);
        }
        #endregion PublicConstructors

        #region Properties
        [TransientModelProperty]
        public ModelFramework.ModelReference<ModelFramework.DiagramItem> Owner { get; set; }

        #region ProjectPartitionImplementation
        [TransientModelProperty]
        public override ModelReference<ModelFramework.ProjectPartitioning.ProjPartitionModel> ProjectPartition
        {
            get
            {
                // With no owner model the getter returns a new empty reference rather than null.
                // The setter discards any value, so the partition always follows Owner.
                if ( Owner.Model != null )
                {
                    return Owner.Model.ProjectPartition;
                }
                return new ModelReference<ModelFramework.ProjectPartitioning.ProjPartitionModel>();
            }
            set
            {
            }
        }
        #endregion ProjectPartitionImplementation

        #region Workaround1
        /// <summary>
        /// Hides the inherited BaseFeature with new to add the transient attribute, while reads and
        /// writes go straight to the base property.
        /// </summary>
        [TransientModelProperty]
        public new ModelReference<FeatureBase> BaseFeature
        {
            get
            {
                return base.BaseFeature;
            }
            set
            {
                base.BaseFeature = value;  
            }
        }
        #endregion Workaround1

        #region Workaround2
        [TransientModelProperty]
        public ModelReference<FeatureBlueprint> FeatureBlueprint
        {
            get
            {
                // Walks two links: BaseFeature must hold a FeatureOverride, and that override's
                // own BaseFeature holds the blueprint. If either link is empty, the result is an
                // empty reference.
                return new ModelReference<FeatureBlueprint>(BaseFeature.Model != null ? (FeatureBlueprint)((FeatureOverride)BaseFeature.Model).BaseFeature.Model : null);
            }
        }
        #endregion Workaround2
        #endregion Properties

        #region ClassSchema
        [TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema
        {
            get
            { 
                return sClassSchema; 
            }
        }

            [TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IInterfaceSchema FeatureOverrideInterfaceSchema
        {
            get
            { 
                return sFeatureOverrideInterfaceSchema; 
            }
        }

        private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sFeatureOverrideInterfaceSchema = null;
        #endregion ClassSchema

        #region TypeInfo
        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }
 
        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        /// <summary>
        /// Resolved once per type and shared by both TypeInfo and StaticTypeInfo.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(FeatureOverrideDecorator));
        #endregion TypeInfo

        #region Destructor
        public override void Dispose()
        {
            // Detaches from the shared root before base disposal, which undoes the constructor's
            // registration.
            TraitManagerImpl.Instance.FeatureDecoratorsRoot.Children.Remove(this);
            base.Dispose();
        }
        #endregion Destructor
    }
}
