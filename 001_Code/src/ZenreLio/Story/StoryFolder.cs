/*
 * Defines the story folder model. It is a sealed SystemFolder split over three partial
 * declarations, and it also implements the connectable-model and children-infos contracts. Every
 * instance is built with the same fixed id and system name, and the constructor creates the input
 * pin list, the output pin list and the children-info dictionary, each bound to the instance under
 * its property name. The schema and type-info getters return static fields, so all instances share
 * them. Dispose empties and disposes the children-info dictionary before the base class cleans up.
 */
using System;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.DataAccess;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DependencyTracking.DependencyTracker;
using Elravo.ModelFramework.DependencyTracking.DependencyTransactions;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.LogRecording;
using Elravo.ModelFramework.Scripting;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Web.Remoting;
using Elravo.Tools.Building;
using Elravo.Tools.IDs;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Story
{
    [VersionAttribute(4)]
    [ClassIdAttribute(80)]
    [ApiExposedPropertyAttribute("Flow", true)]
    public sealed partial class StoryFolder : SystemFolder, IConnectableModel, ICConnectableModel, IModelWithChildrenInfos, ICChildrenInfos
    {
        #region Class Fields, Constructors, Destructors, MOTCHMETHODS
        /// <summary>
        /// This holds the same string that is passed to ApiExposedPropertyAttribute on the class.
        /// </summary>
        public const string cTechnicalName = "Flow";

        /// <summary>
        /// This id is built once from a constant Guid. The constructor passes it to the base, so
        /// every StoryFolder carries this same id rather than a new one.
        /// </summary>
        public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{ea92e849-f915-4aad-a418-6d8f0f4a9c6c}"));
        /// <summary>
        /// The system name goes to the base constructor together with sId.
        /// </summary>
        public static readonly string StoryFolderSystemName = "ELRAVO_storyFolder";
        #endregion
        #region Class Properties

        /// <summary>
        /// This returns the static sClassSchema, so all instances share one schema object; the
        /// field is declared as null in this class.
        /// </summary>
        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get { return sClassSchema; }
        }

        [TransientModelProperty]
        public IInterfaceSchema ConnectableModelInterfaceSchema
        {
            get { return sConnectableModelInterfaceSchema; }
        }

        [TransientModelProperty]
        public IInterfaceSchema ChildrenInfosInterfaceSchema
        {
            get { return sChildrenInfosInterfaceSchema; }
        }

        /// <summary>
        /// TypeInfo and StaticTypeInfo both return sTypeInfo, so instance and static lookups give
        /// the same object.
        /// </summary>
        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get { return sTypeInfo; }
        }

        /// <summary>
        /// Gets the type info.
        /// </summary>
        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }
        #endregion
        #region Methods

        #endregion
    }

    partial class StoryFolder
    {
        #region Private Fields

        /// <summary>
        /// These three fields start as null, and the schema getters return whatever they hold when
        /// called.
        /// </summary>
        private static IClassSchema sClassSchema = null;
        private static IInterfaceSchema sConnectableModelInterfaceSchema = null;
        private static IInterfaceSchema sChildrenInfosInterfaceSchema = null;
        /// <summary>
        /// This is resolved once, when the type is initialized, by asking TypeInfoManager for
        /// typeof(StoryFolder).
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(StoryFolder));
        #endregion

    }

    public sealed partial class StoryFolder
    {
        /// <summary>
        /// The constructor assigns all three fields, so they are set after construction; the
        /// setters below can replace them.
        /// </summary>
        private CustodianObservableModelList<Pin> mInputPins;
        private CustodianObservableModelList<Pin> mOutputPins;
        private CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo> mChildrenInfos;

        /// <summary>
        /// Every instance gets the fixed sId and StoryFolderSystemName, so two StoryFolder objects
        /// carry the same id.
        /// </summary>
        public StoryFolder()
            : base(sId, StoryFolderSystemName)
        {
            // Each collection receives this instance and its property's name. The same strings
            // appear in RaisePropertyChanged and in the Custodians call below.
            mInputPins = new CustodianObservableModelList<Pin>(this, "InputPins");
            mOutputPins = new CustodianObservableModelList<Pin>(this, "OutputPins");
            mChildrenInfos = new CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo>(this, "ChildrenInfos");
        }


        /// <summary>
        /// This overrides a base property. The setter swaps the field and then raises a change
        /// notification for "InputPins", without going through Custodians as ChildrenInfos does.
        /// </summary>
        public override CustodianObservableModelList<Pin> InputPins
        {
            get { return mInputPins; }
            set { mInputPins = value; RaisePropertyChanged("InputPins"); }
        }

        /// <summary>
        /// This uses the same direct-assign-then-notify pattern as InputPins, notifying
        /// "OutputPins".
        /// </summary>
        public override CustodianObservableModelList<Pin> OutputPins
        {
            get { return mOutputPins; }
            set { mOutputPins = value; RaisePropertyChanged("OutputPins"); }
        }
        #region IModelWithChildrenInfos Members

        /// <summary>
        /// Unlike the pin lists, this property carries a custodian flag, and its setter hands the
        /// change to Custodians.
        /// </summary>
        [DictCustodianFlags(CustodianDictionaryFlag.CustodianEnabled)]
        public CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo> ChildrenInfos
        {
            get
            {
                return mChildrenInfos;
            }
            set
            {
                // The old dictionary, the new one and an assignment callback go to
                // Custodians.Instance.SettingValue. mChildrenInfos changes only when that call
                // runs the lambda, not by direct assignment here.
                Custodians.Instance.SettingValue<CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo>>(
                    this, "ChildrenInfos", mChildrenInfos, value, aVal => mChildrenInfos = aVal);
            }
        }

        /// <summary>
        /// Disposes according to setup policies. Must be regarded as final. Do not try to resurrect this instance.
        /// </summary>
        /// <remarks>
        /// This method disposes all contained models owned by the policy. If you need additional stuff such as breaking cyclic dependencies, just overwrite/shade this method+base call.
        /// Note that you do not know when this method is called. There is a chance that you still have access to your model even after it has been disposed.
        /// </remarks>
        public override void Dispose()
        {
            // This goes through the ChildrenInfos getter, so it clears and disposes whichever
            // dictionary is current before base cleanup runs.
            ChildrenInfos.ClearAndDispose();

            // The base call comes last, so the base class disposes only after this class has
            // emptied its own dictionary.
            base.Dispose();
        }
        #endregion

    }
}
