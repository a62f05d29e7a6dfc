/*
 * Implements a trait override model. It records its trait layer, a tracked reference to the trait
 * it overrides, and a string-keyed dictionary of override metadata. Writes to stored properties go
 * through Custodians.SettingValue rather than assigning fields directly. Changes to override data
 * reach subscribers through a TraitPropertyChanged event whose raising depends on
 * PropertyChangedNotifier state. The technical name is kept in no field; TraitManager resolves and
 * overrides it. Schemas and type info live in static fields shared by all instances.
 */
namespace ZenreLio.General.ModelCustomization
{
    using ZenreLio.General.ModelCustomization.Tools;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Attributes;
    using Elravo.ModelFramework.Custodian;
    using Elravo.ModelFramework.ReferencingCache;
    using Elravo.ModelFramework.Schema;
    using Elravo.ModelFramework.Utils;
    using Elravo.Tools.StaticUtils;
    using System;

/// <summary>
/// ClassId 46, the "Traits" parent collection and version 3 are declared through attributes,
/// alongside the long list of model and notification interfaces.
/// </summary>
[ClassId((ushort) 46), ParentCollection("Traits"), Version(3)]
    public class TraitOverride : TraitBase, ITraitOverride, IModelWithUniqueTechnicalName, ICUniqueTechnicalName, ICTraitOverride, IModelWithDisplayName, IQueryableModel, IBaseModelBase, IModelBase, IPublicPropertyChangedRaiser, System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging, IDisposable, Elravo.ModelFramework.Events.IModelDeletedHandler, Elravo.ModelFramework.Events.IModelDeletingHandler, IQueryable, ICDisplayName, IContract
    {
        public const string CellPosProperty = "CellPos";
        /// <summary>
        /// Backing delegate for the TraitPropertyChanged event. The add and remove accessors swap
        /// it atomically, and RaiseTraitPropertyChanged invokes it.
        /// </summary>
        private ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler TraitPropertyChanged_;
        private TraitLayers mTraitLayer;
        private ModelReference<TraitBase> mBaseTrait = new ModelReference<TraitBase>();
        /// <summary>
        /// Created in the constructor and bound to this model under the "MetaDatas" name, so it is
        /// never null right after construction.
        /// </summary>
        private CustodianObservableModelDictionary<string, TraitOverrideMetaData> mMetaDatas;

        /// <summary>
        /// These schema fields are static and start as null; the matching properties below return
        /// them unchanged for every instance.
        /// </summary>
        private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sUniqueTechnicalNameInterfaceSchema = null;
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sTraitOverrideInterfaceSchema = null;
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sDisplayNameInterfaceSchema = null;
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (TraitOverride));

        public TraitOverride()
        {
            // The dictionary gets this model as owner plus its property name, matching the name
            // used by the MetaDatas setter.
            this.mMetaDatas = new CustodianObservableModelDictionary<string, TraitOverrideMetaData>(this, "MetaDatas");
        }

        /// <summary>
        /// Before base cleanup, BaseTrait is replaced with an empty reference and the metadata
        /// entries are cleared and disposed. Both changes run through DoInCustodianMode.
        /// </summary>
        public override void Dispose()
        {
            this.DoInCustodianMode((Action<TraitOverride>) (mdl => this.BaseTrait = new ModelReference<TraitBase>()));
            this.DoInCustodianMode((Action<TraitOverride>) (mdl => this.mMetaDatas.ClearAndDispose()));
            base.Dispose();
        }

        public event ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler TraitPropertyChanged
        {
            // Lock-free subscribe: the handler is combined with the current delegate, and the
            // field is swapped only if it still holds the value read. Otherwise the loop retries
            // with the fresh value, so concurrent subscriptions aren't lost.
            add
            {
                ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler handler2;
                ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler baseTraitPropertyChanged = this.TraitPropertyChanged_;
                do
                {
                    handler2 = baseTraitPropertyChanged;
                    ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler handler3 = (ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler) Delegate.Combine(handler2, value);
                    baseTraitPropertyChanged = System.Threading.Interlocked.CompareExchange<ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler>(ref this.TraitPropertyChanged_, handler3, handler2);
                }
                while (baseTraitPropertyChanged != handler2);
            }
            // Same compare-and-swap loop as add, but using Delegate.Remove; removing a handler
            // that isn't subscribed leaves the delegate unchanged.
            remove
            {
                ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler handler2;
                ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler baseTraitPropertyChanged = this.TraitPropertyChanged_;
                do
                {
                    handler2 = baseTraitPropertyChanged;
                    ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler handler3 = (ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler) Delegate.Remove(handler2, value);
                    baseTraitPropertyChanged = System.Threading.Interlocked.CompareExchange<ZenreLio.General.ModelCustomization.Tools.TraitPropertyChangedEventHandler>(ref this.TraitPropertyChanged_, handler3, handler2);
                }
                while (baseTraitPropertyChanged != handler2);
            }
        }

        /// <summary>
        /// Raises nothing while any ignore category is active or no one is subscribed. With
        /// ForcedSafeRaising set, the call goes through the UI dispatcher at Normal priority;
        /// otherwise it runs on the calling thread. Both paths wrap the invocation in
        /// Custodians.DoGracefully.
        /// </summary>
        public void RaiseTraitPropertyChanged(string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
        {
            if (PropertyChangedNotifier.CurrentIgnoreRaiseCategories != PropertyChangedNotifier.IgnoreRaiseCategories.None)
            {
                return;
            }
            if (this.TraitPropertyChanged_ != null)
            {
                if (PropertyChangedNotifier.ForcedSafeRaising)
                {
                    ZalreZo.Manifests.ApplicationManifest.InvokeUiDispatcher<bool>(() => 
                        Custodians.DoGracefully(() => this.TraitPropertyChanged_(this, new TraitPropertyChangedEventArgs(aPropertyName, aMetaDataType))), System.Windows.Threading.DispatcherPriority.Normal);
                    return;
                }
                Custodians.DoGracefully(delegate {
                    this.TraitPropertyChanged_(this, new TraitPropertyChangedEventArgs(aPropertyName, aMetaDataType)); 
                });
            }
        }

        /// <summary>
        /// No backing field: reads resolve the value-type metadata for "TechnicalName" through
        /// TraitManager, and writes store an override through it. The value therefore depends on
        /// the trait chain, not just this instance.
        /// </summary>
        [TransientModelProperty]
        public virtual string TechnicalName
        {
            get
            {
                return TraitManager.Instance.GetResolvedMetaData<string>(this, "TechnicalName", TraitOverrideMetaData.MetaDataTypes.Value);
            }
            set
            {
                TraitManager.Instance.OverrideTraitDataValue<string>(this, "TechnicalName", value, false);
            }
        }

        [TransientModelProperty]
        public bool UseStaticId { get; set; }

        /// <summary>
        /// The setter does not write the field itself. It hands Custodians the property name, the
        /// old and new value, and a lambda that assigns mTraitLayer.
        /// </summary>
        public TraitLayers TraitLayer
        {
            get
            {
                return this.mTraitLayer;
            }
            set
            {
                Custodians.Instance.SettingValue<TraitLayers>(this, "TraitLayer", this.mTraitLayer, value, aVal => this.mTraitLayer = aVal, CustodianPropertyFlag.None);
            }
        }

        /// <summary>
        /// The reference is tracked with id 1. Writes go through Custodians in the same way as
        /// TraitLayer.
        /// </summary>
        [TrackedModelReference(1)]
        public ModelReference<TraitBase> BaseTrait
        {
            get
            {
                return this.mBaseTrait;
            }
            set
            {
                Custodians.Instance.SettingValue<ModelReference<TraitBase>>(this, "BaseTrait", this.mBaseTrait, value, aVal => this.mBaseTrait = aVal, CustodianPropertyFlag.None);
            }
        }

        /// <summary>
        /// The flags cover item property changes, element additions and removals. Replacing the
        /// whole dictionary goes through Custodians.SettingValue.
        /// </summary>
        [DictCustodianFlags(CustodianDictionaryFlag.ItemPropertyChanged | CustodianDictionaryFlag.ElementAdded | CustodianDictionaryFlag.ElementRemoved)]
        public CustodianObservableModelDictionary<string, TraitOverrideMetaData> MetaDatas
        {
            get
            {
                return this.mMetaDatas;
            }
            set
            {
                Custodians.Instance.SettingValue<CustodianObservableModelDictionary<string, TraitOverrideMetaData>>(this, "MetaDatas", this.mMetaDatas, value, aVal => this.mMetaDatas = aVal, CustodianPropertyFlag.None);
            }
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
        public virtual IInterfaceSchema UniqueTechnicalNameInterfaceSchema
        {
            get
            {
                return (sUniqueTechnicalNameInterfaceSchema);
            }
        }

        [TransientModelProperty]
        public virtual IInterfaceSchema TraitOverrideInterfaceSchema
        {
            get
            {
                return (sTraitOverrideInterfaceSchema);
            }
        }

        /// <summary>
        /// Overrides the base schema accessor with this class's static field.
        /// </summary>
        [TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IInterfaceSchema DisplayNameInterfaceSchema
        {
            get
            { return sDisplayNameInterfaceSchema; }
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
        public static TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        /// <summary>
        /// Invalid is 0, so a new TraitOverride's mTraitLayer starts as Invalid until TraitLayer is
        /// set. The other members follow in order, ValueType = 1 through Model = 6.
        /// </summary>
        public enum TraitLayers
        {
            Invalid,
            ValueType,
            BasicTrait,
            TraitTemplate,
            FeatureBlueprint,
            ModelTemplate,
            Model
        }
    }
}
