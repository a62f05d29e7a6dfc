/*
 * Feature model that layers over another feature: it records which layer it sits on, points to the
 * feature it builds on through BaseFeature, and keeps a dictionary of multi-language texts keyed
 * by string. Its display name is not stored; once TraitManager reports the feature ready, it is
 * read from the home feature, so it follows that feature's name. Each stored property is written
 * through Custodians.Instance.SettingValue with a callback that assigns the backing field. Dispose
 * clears the reference and the texts, then hands off to FeatureBase.Dispose, which disposes the
 * traits.
 */
namespace ZenreLio.General.ModelCustomization
{
    using ZenreLio.General.ModelCustomization.Tools;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Attributes;
    using Elravo.ModelFramework.Custodian;
    using Elravo.ModelFramework.Localization;
    using Elravo.ModelFramework.ReferencingCache;
    using Elravo.ModelFramework.Schema;
    using Elravo.ModelFramework.Utils;
    using Elravo.Tools.StaticUtils;

    [ClassId((ushort) 33)]
    public class FeatureOverride : FeatureBase, IFeatureOverride, IModelWithDisplayName, ICDisplayName, ICFeatureOverride, IModelWithLocalizedStrings, IBusinessModel, ILegacyHierarchicalModel, IModelWithParent, Elravo.ModelFramework.Events.IModelUnchainingHandler, Elravo.ModelFramework.Events.IModelChainedHandler, ICParent, IModelWithProjectPartition, IQueryableModel, IBaseModelBase, IModelBase, IPublicPropertyChangedRaiser, System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging, System.IDisposable, Elravo.ModelFramework.Events.IModelDeletedHandler, Elravo.ModelFramework.Events.IModelDeletingHandler, IQueryable, ICProjectPartition, ICLocalizedStrings, IContract
    {
        /// <summary>
        /// The constructor does not assign this field, so it reads as FeatureLayers.Invalid (0)
        /// until the FeatureLayer setter runs.
        /// </summary>
        private FeatureLayers mFeatureLayer;
        private CustodianObservableModelDictionary<string, ElravoMultiLanguageText> mLocalizedStrings;

        private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sDisplayNameInterfaceSchema = null;
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sFeatureOverrideInterfaceSchema = null;
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (FeatureOverride));
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sLocalizedStringsInterfaceSchema = null;

        public FeatureOverride()
        {
            // The dictionary is bound to this model under "LocalizedStrings", the name the setter
            // also uses, so a new instance never has a null dictionary.
            this.mLocalizedStrings = new CustodianObservableModelDictionary<string, ElravoMultiLanguageText>(((HierarchicalModel) this), "LocalizedStrings");
        }

        [LocalizedStringModelProperty]
        public override string DisplayName
        {
            get
            {
                // Until TraitManager reports the feature ready, an empty string is returned and
                // the home feature is not looked up; after that the name is the home feature's
                // DisplayName, e.g. a home feature named "Door" makes this return "Door".
                if (!TraitManager.Instance.IsFeatureReady(this))
                    return string.Empty;
                return TraitManager.Instance.GetHomeFeature(this).DisplayName;
            }
            set
            {
                /* Leave empty  */
            }
        }

        public FeatureLayers FeatureLayer
        {
            get
            {
                return this.mFeatureLayer;
            }
            set
            {
                Custodians.Instance.SettingValue<FeatureLayers>(this, "FeatureLayer", this.mFeatureLayer, value, aVal => this.mFeatureLayer = aVal, CustodianPropertyFlag.None);
            }
        }

        /// <summary>
        /// Starts as an empty reference rather than null, and Dispose resets it to a new empty one.
        /// </summary>
        private ModelReference<FeatureBase> mBaseFeature = new ModelReference<FeatureBase>();
        [TrackedModelReference(1)]
        public ModelReference<FeatureBase> BaseFeature
        {
            get
            {
                return this.mBaseFeature;
            }
            set
            {
                Custodians.Instance.SettingValue<ModelReference<FeatureBase>>(this, "BaseFeature", this.mBaseFeature, value, aVal => this.mBaseFeature = aVal, CustodianPropertyFlag.None);
            }
        }

        public CustodianObservableModelDictionary<string, ElravoMultiLanguageText> LocalizedStrings
        {
            get
            {
                return this.mLocalizedStrings;
            }
            set
            {
                // Unlike the other setters in this class, this one passes
                // CustodianPropertyFlag.NoDirty instead of None.
                Custodians.Instance.SettingValue<CustodianObservableModelDictionary<string, ElravoMultiLanguageText>>(this, "LocalizedStrings", this.mLocalizedStrings, value, aVal => this.mLocalizedStrings = aVal, CustodianPropertyFlag.NoDirty);
            }
        }

        public override void Dispose()
        {
            // The reference is replaced in custodian mode while the texts are cleared outside it;
            // both happen before base.Dispose, so the traits are disposed last.
            this.DoInCustodianMode<FeatureOverride>(mdl => this.BaseFeature = new ModelReference<FeatureBase>());
            this.mLocalizedStrings.ClearAndDispose();
            base.Dispose();
        }

        [TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema
        {
            get
            {
                return sClassSchema;
            }
        }

        [TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema DisplayNameInterfaceSchema
        {
            get
            {
                return (sDisplayNameInterfaceSchema);
            }
        }

        [TransientModelProperty]
        public virtual Elravo.ModelFramework.Schema.IInterfaceSchema FeatureOverrideInterfaceSchema
        {
            get
            {
                return (sFeatureOverrideInterfaceSchema);
            }
        }

        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        [TransientModelProperty]
        public static new TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        [TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema LocalizedStringsInterfaceSchema
        {
            get
            {
                return (sLocalizedStringsInterfaceSchema);
            }
        }

        /// <summary>
        /// Values 1 to 3 have no members; 0 is Invalid, which is also what an unset FeatureLayer
        /// holds.
        /// </summary>
        public enum FeatureLayers
        {
            Invalid = 0,
            FeatureBlueprint = 4,
            ModelTemplate = 5,
            Model = 6
        }
    }
}
