/*
 * Defines Hub, a sealed connectable model holding input and output pin lists, an optional feature
 * storage, an optional technical name and a localized display name. Per-instance state sits in
 * private fields set up by the constructor, while schema and type information are static and
 * shared by every Hub. FeatureStorage and OptTechnicalName change only through
 * Custodians.Instance.SettingValue, which receives the old value, the new value and a lambda that
 * writes the field. The pin-list setters instead assign directly and raise their own notification,
 * and Dispose releases the feature storage before handing over to the base class.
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
    using ZenreLio.General.ModelCustomization;
    using ZenreLio.Journeys;
    using Elravo.Tools;
    using Elravo.Tools.StaticUtils;
    using System;
    using System.ComponentModel;

    [VersionAttribute(3)]
    [ClassId((ushort)77)]
    [HasOptTechnicalName("Hub")]
    public sealed class Hub : global::Elravo.ModelFramework.ConnectableModel, IHub, IJourneyStart, IModelWithFeatureStorage, IPropertyChangedNotifier, ICFeatureStorage, IModelWithDisplayName, ICDisplayName, ICHub, IModelWithOptTechnicalName, ICOptTechnicalName, IConnectableModel, IDiagramItem, IModelWithBackgroundColor, ICBackgroundColor, IModelWithShortId, ICShortId, IModelWithLocalizedStrings, IBusinessModel, ILegacyHierarchicalModel, IModelWithParent, IModelUnchainingHandler, IModelChainedHandler, ICParent, IModelWithProjectPartition, IQueryableModel, IBaseModelBase, IModelBase, IPublicPropertyChangedRaiser, INotifyPropertyChanged, INotifyPropertyChanging, IDisposable, IModelDeletedHandler, IModelDeletingHandler, IQueryable, ICProjectPartition, ICLocalizedStrings, ICDiagramItem, IContract, ICConnectableModel
    {
        /// <summary>
        /// Static schema references shared across all Hub instances; each matching InterfaceSchema
        /// property below returns one of them as is.
        /// </summary>
        private static IClassSchema sClassSchema;
        private static IInterfaceSchema sDisplayNameInterfaceSchema;
        private static IInterfaceSchema sFeatureStorageInterfaceSchema;
        private static IInterfaceSchema sBackgroundColorInterfaceSchema;
        private static IInterfaceSchema sDiagramItemInterfaceSchema;
        private static IInterfaceSchema sHubInterfaceSchema;
        private static IInterfaceSchema sShortIdInterfaceSchema;
        private static IInterfaceSchema sOptTechnicalNameInterfaceSchema;
        private static IInterfaceSchema sConnectableModelInterfaceSchema;
    
        /// <summary>
        /// Null until assigned through FeatureStorage; Dispose passes it, possibly null, to
        /// WrappedDispose.
        /// </summary>
        private FeatureStorage mFeatureStorage;
        private string mOptTechnicalName;
        private CustodianObservableModelList<Pin> mInputPins;
        private CustodianObservableModelList<Pin> mOutputPins;
        /// <summary>
        /// Readonly and assigned once, in the static constructor.
        /// </summary>
        private static readonly TypeInfo sTypeInfo;

        static Hub()
        {
            // Runs once for the type before first use, so TypeInfo and StaticTypeInfo both return
            // this one object for every Hub.
            sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Hub));
        }

        public Hub()
        {
            // Starts as an empty string rather than null, so readers of OptTechnicalName see a
            // non-null value until a setter supplies one.
            mOptTechnicalName = string.Empty;
            // Each list gets this model as owner plus a name, and the name passed matches the
            // property that exposes the list.
            mInputPins = new CustodianObservableModelList<Pin>(this, "InputPins");
            mOutputPins = new CustodianObservableModelList<Pin>(this, "OutputPins");
        }

        [LocalizedStringModelProperty]
        public override string DisplayName
        {
            // There is no backing field: the text is read from LocalizationHelper under this model
            // and the key "DisplayName", the same key the setter writes to.
            get { return LocalizationHelper.Instance.GetText(this, "DisplayName"); }
            set { 
            // The getter's current text is passed as the old value, and the lambda stores the new
            // one through LocalizationHelper.SetText instead of a field.
            Custodians.Instance.SettingValue<string>(this, "DisplayName", DisplayName, value, 
            mValue => {
                LocalizationHelper.Instance.SetText (this, "DisplayName", mValue);
            }, 
            CustodianPropertyFlag.NoFlags); 
        }
 }

        public override CustodianObservableModelList<Pin> InputPins
        {
            get { return mInputPins; }
            set
            {
                // Assigns directly, bypassing Custodians, then raises the InputPins change with
                // false as the second argument.
                mInputPins = value;
                RaisePropertyChanged("InputPins", false);
            }
        }

        public override CustodianObservableModelList<Pin> OutputPins
        {
            get { return mOutputPins; }
            set
            {
                // Same direct assignment and notification as InputPins, applied to the output
                // list.
                mOutputPins = value;
                RaisePropertyChanged("OutputPins", false);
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
                // The field changes only inside the lambda handed to SettingValue; this property
                // passes DontRaiseUnchanged, whereas OptTechnicalName passes NoFlags.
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
        /// Schema getters are marked transient and just return the shared static fields.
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
        public IInterfaceSchema HubInterfaceSchema
        {
            get
            {
                return sHubInterfaceSchema;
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
        /// Static twin of TypeInfo, giving the same object without needing an instance.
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
            // Hands the current storage to WrappedDispose together with a delegate that sets
            // FeatureStorage to null through its setter, so that change goes through Custodians
            // like any other.
            WrappedDisposeMethods.WrappedDispose(mFeatureStorage, delegate
            {
                FeatureStorage = null;
            });
            // Base disposal runs last, after this class has released its own storage.
            base.Dispose();
        }
    }
}
