/*
 * Defines Jump, a sealed connectable model that points at a target through a ModelDependency and
 * at a specific pin through an ObservablePinReference, alongside pin lists, feature storage and an
 * optional technical name. Its display name is not stored: StoryHelper.GetJumpName computes it
 * from this model on every read. Target, TargetPinReference, FeatureStorage and OptTechnicalName
 * change only through Custodians.Instance.SettingValue, while the pin-list setters assign directly
 * and raise their own notification. Schema and type information are static and shared by every
 * Jump, and Dispose releases target, pin reference and feature storage before the base class.
 */
namespace ZenreLio.Story
{
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Attributes;
    using Elravo.ModelFramework.Custodian;
    using Elravo.ModelFramework.Events;
    using Elravo.ModelFramework.Localization;
    using Elravo.ModelFramework.Schema;
    using Elravo.ModelFramework.Utils;
    using ZenreLio;
    using ZenreLio.General;
    using ZenreLio.General.ModelCustomization;
    using ZenreLio.Journeys;
    using ZenreLio.Story.Tools;
    using Elravo.Tools;
    using Elravo.Tools.StaticUtils;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Framework metadata for the class: technical name "Jmp", class id 78, version 4, a fixed type
    /// id and a previous identifier string.
    /// </summary>
    [HasOptTechnicalName("Jmp")]
    [ClassId((ushort)78)]
    [PreviousIdentifier("0:ZenreLio:ZenreLio.Story::ReturnToHub")]
    [TypeId("{7FC5CB11-DAC0-446D-9E08-C0338C95C206}")]
    [VersionAttribute(4)]
    public sealed class Jump : global::Elravo.ModelFramework.ConnectableModel, IJump, IModelWithFeatureStorage, IPropertyChangedNotifier, ICFeatureStorage, IModelWithDisplayName, ICDisplayName, ICJump, IModelWithOptTechnicalName, ICOptTechnicalName, IConnectableModel, IDiagramItem, IModelWithBackgroundColor, ICBackgroundColor, IModelWithShortId, ICShortId, IModelWithLocalizedStrings, IBusinessModel, ILegacyHierarchicalModel, IModelWithParent, IModelUnchainingHandler, IModelChainedHandler, ICParent, IModelWithProjectPartition, IQueryableModel, IBaseModelBase, IModelBase, IPublicPropertyChangedRaiser, INotifyPropertyChanged, INotifyPropertyChanging, IDisposable, IModelDeletedHandler, IModelDeletingHandler, IQueryable, ICProjectPartition, ICLocalizedStrings, ICDiagramItem, IContract, ICConnectableModel
    {
        /// <summary>
        /// Static schema references shared by every Jump; the matching InterfaceSchema properties
        /// return them unchanged.
        /// </summary>
        private static IClassSchema sClassSchema;
        private static IInterfaceSchema sDisplayNameInterfaceSchema;
        private static IInterfaceSchema sFeatureStorageInterfaceSchema;
        private static IInterfaceSchema sBackgroundColorInterfaceSchema;
        private static IInterfaceSchema sDiagramItemInterfaceSchema;
        private static IInterfaceSchema sJumpInterfaceSchema;
        private static IInterfaceSchema sShortIdInterfaceSchema;
        private static IInterfaceSchema sOptTechnicalNameInterfaceSchema;
        private static IInterfaceSchema sConnectableModelInterfaceSchema;
    
        /// <summary>
        /// Null until Target is set; Dispose hands it to WrappedDispose along with a delegate that
        /// nulls it through the setter.
        /// </summary>
        private ModelDependency mTarget;
        /// <summary>
        /// Created in the constructor and disposed directly in Dispose; TargetPinAlive and
        /// TargetPinLabel both read through it.
        /// </summary>
        private ObservablePinReference mTargetPinReference;
        private FeatureStorage mFeatureStorage;
        private string mOptTechnicalName;
        private CustodianObservableModelList<Pin> mInputPins;
        private CustodianObservableModelList<Pin> mOutputPins;
        private static readonly TypeInfo sTypeInfo;

        static Jump()
        {
            // Runs once before first use, so TypeInfo and StaticTypeInfo return the same object
            // for every Jump.
            sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Jump));
        }

        public Jump()
        {
            // The pin reference exists from construction, so TargetPinAlive and TargetPinLabel can
            // dereference it without a null check until a setter replaces it.
            mTargetPinReference = new ObservablePinReference();
            mOptTechnicalName = string.Empty;
            // Pin lists are owned by this model and named after the properties that expose them.
            mInputPins = new CustodianObservableModelList<Pin>(this, "InputPins");
            mOutputPins = new CustodianObservableModelList<Pin>(this, "OutputPins");
        }

        [CalculatedModelProperty]
        [MutableModelProperty]
        [LocalizedStringModelProperty]
        public override string DisplayName
        {
            // Computed on each read by StoryHelper.GetJumpName; nothing is cached on the Jump.
            get { return StoryHelper.GetJumpName(this); }
            // The assigned value is never used: the setter only calls SettingCalculatedValue with
            // this model and the property name, so a display name cannot be stored on a Jump.
            set { Elravo.ModelFramework.Custodian.Custodians.Instance.SettingCalculatedValue<string>(this, "DisplayName"); }
        }

        public override CustodianObservableModelList<Pin> InputPins
        {
            get { return mInputPins; }
            set
            {
                // Direct assignment without Custodians, followed by a change notification with
                // false as the second argument; OutputPins below does the same.
                mInputPins = value;
                RaisePropertyChanged("InputPins", false);
            }
        }

        public override CustodianObservableModelList<Pin> OutputPins
        {
            get { return mOutputPins; }
            set
            {
                mOutputPins = value;
                RaisePropertyChanged("OutputPins", false);
            }
        }

        /// <summary>
        /// Target carries two attached custodians, one named by string and one by type, plus the
        /// ModelDependencyReferenceableTypesForJumpConstraint attribute; the setter itself passes
        /// NoFlags.
        /// </summary>
        [AttachedCustodian("0:ElravoApp:Elravo.Editor.Story::AttachedJumpTargetCustodian")]
        [ModelDependencyReferenceableTypesForJumpConstraint]
        [AttachedCustodian(typeof(AttachedIndirectRaisingUndoRedoCustodianDisplayName))]
        [ApiExposedProperty]
        public ModelDependency Target
        {
            get
            {
                return mTarget;
            }
            set
            {
                Custodians.Instance.SettingValue<ModelDependency>(this, "Target", mTarget, value, mValue => { mTarget = mValue; }, CustodianPropertyFlag.NoFlags);
            }
        }

        /// <summary>
        /// Exposed to the API under the name "TargetPin"; its setter passes DowncastToBaseType,
        /// unlike the other properties here.
        /// </summary>
        [ApiExposedProperty("TargetPin", true)]
        public ObservablePinReference TargetPinReference
        {
            get
            {
                return mTargetPinReference;
            }
            set
            {
                Custodians.Instance.SettingValue<ObservablePinReference>(this, "TargetPinReference", mTargetPinReference, value, mValue => { mTargetPinReference = mValue; }, CustodianPropertyFlag.DowncastToBaseType);
            }
        }

        /// <summary>
        /// Transient: answered live from the pin reference on each read, never stored.
        /// </summary>
        [TransientModelProperty]
        public bool TargetPinAlive
        {
            get
            {
                return mTargetPinReference.IsAlive;
            }
        }

        /// <summary>
        /// Reads CachedDisplayName from the pin reference; like TargetPinAlive, nothing is kept on
        /// the Jump itself.
        /// </summary>
        [TransientModelProperty]
        public string TargetPinLabel
        {
            get
            {
                return mTargetPinReference.CachedDisplayName;
            }
        }

        public FeatureStorage FeatureStorage
        {
            get
            {
                return mFeatureStorage;
            }
            set
            {
                // The field changes only inside the lambda; DontRaiseUnchanged is passed here and
                // NoFlags for OptTechnicalName.
                Custodians.Instance.SettingValue<FeatureStorage>(this, "FeatureStorage", mFeatureStorage, value, mValue => { mFeatureStorage = mValue; }, CustodianPropertyFlag.DontRaiseUnchanged);
            }
        }

        public string OptTechnicalName
        {
            get
            {
                return mOptTechnicalName;
            }
            set
            {
                Custodians.Instance.SettingValue<string>(this, "OptTechnicalName", mOptTechnicalName, value, mValue => { mOptTechnicalName = mValue; }, CustodianPropertyFlag.NoFlags);
            }
        }

        /// <summary>
        /// Schema getters are transient and return the shared static fields.
        /// </summary>
        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get
            {
                return sClassSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema DisplayNameInterfaceSchema
        {
            get
            {
                return sDisplayNameInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema FeatureStorageInterfaceSchema
        {
            get
            {
                return sFeatureStorageInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public override IInterfaceSchema BackgroundColorInterfaceSchema
        {
            get
            {
                return sBackgroundColorInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public override IInterfaceSchema DiagramItemInterfaceSchema
        {
            get
            {
                return sDiagramItemInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema JumpInterfaceSchema
        {
            get
            {
                return sJumpInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public override IInterfaceSchema ShortIdInterfaceSchema
        {
            get
            {
                return sShortIdInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema OptTechnicalNameInterfaceSchema
        {
            get
            {
                return sOptTechnicalNameInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema ConnectableModelInterfaceSchema
        {
            get
            {
                return sConnectableModelInterfaceSchema;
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

        /// <summary>
        /// Static counterpart of TypeInfo for callers without an instance.
        /// </summary>
        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        public override void Dispose()
        {
            // Target is released first: WrappedDispose gets the current dependency and a delegate
            // that sets Target to null through its setter, so that change passes through
            // Custodians.
            WrappedDisposeMethods.WrappedDispose(mTarget, delegate
            {
                Target = null;
            });
            // The pin reference is disposed directly and left in the field, not replaced through
            // its setter.
            mTargetPinReference.Dispose();
            // Feature storage gets the same wrapped release and setter-based nulling as Target.
            WrappedDisposeMethods.WrappedDispose(mFeatureStorage, delegate
            {
                FeatureStorage = null;
            });
            // Base disposal comes last, after this class's own references are released.
            base.Dispose();
        }
    }
}
