using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreLio.General;
using ZenreLio.Journeys.Tools;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;
using ZalreZo.Data;
using ZalreZo.StaticUtils;
using Color = Elravo.ModelFramework.Types.Color;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace ZenreLio.Journeys
{
    /// <summary>
    /// JourneyPoint representing the position for one state inside a journey.
    /// </summary>
    [HasOptTechnicalName("Jpt")]
    [ClassId(65)]
    [Version(4)]
    public sealed class JourneyPoint : BusinessModel, IJourneyPoint
    {
        private static IClassSchema sClassSchema;
        private static IInterfaceSchema sAttachmentsInterfaceSchema;
        private static IInterfaceSchema sDisplayNameInterfaceSchema;
        private static IInterfaceSchema sBackgroundColorInterfaceSchema;
        private static IInterfaceSchema sDiagramItemInterfaceSchema;
        private static IInterfaceSchema sShortIdInterfaceSchema;
        private static IInterfaceSchema sJourneyPointInterfaceSchema;
        private static IInterfaceSchema sOptTechnicalNameInterfaceSchema;
        // generated for type info and base cloning
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(JourneyPoint));
        private static IInterfaceSchema sLocalizedStringsInterfaceSchema;

        private int mProcessedMissingMethods;
        private bool mHasScriptErrors;
        private bool mIsInconclusive;
        private bool mIsRefreshing;
        /// <summary>
        /// A new point counts as a valid path until the calculation clears this.
        /// </summary>
        private bool mIsValidPath = true;
        private CustodianObservableList<string> mMissingMethodNames;
        private ObservableDictionary<ulong, Tuple<object, bool>> mCurrentValues;
        private JourneyPointTypes mJourneyPointType;
        private JourneyActionTypes mReachedByActionType;
        private bool mSkippedAtCreation;
        private JourneyPointSettings mJourneyPointSettings;
        private CustodianObservableModelDependencyList mAttachments;
        private CustodianObservableDictionary<int, ElravoTuple<string, object>> mExpressionMethodReturnValues;

        /// <summary>
        /// Constructor of JourneyPoint.
        /// </summary>
        public JourneyPoint()
        {
            // The string passed with this must match the property name, as it does for the other
            // owned collections here. Changing one without the other breaks the pairing.
            mAttachments = new CustodianObservableModelDependencyList(this, "Attachments");
            // Writes the field directly, bypassing the ShortId setter and its
            // Custodians.SettingValue call during construction. Per the ShortId summary, this is a
            // readable id; guids carry uniqueness.
            mShortId = HashUtils.GetGuidHash();
            mLocalizedStrings = new CustodianObservableModelDictionary<string, ElravoMultiLanguageText>(this, "LocalizedStrings");
            mExpressionMethodReturnValues = new CustodianObservableDictionary<int, ElravoTuple<string, Object>>(this, "ExpressionMethodReturnValues");
            // Unlike the other collections, this one is created without an owner or property name.
            // It is also replaced through a setter that skips Custodians, so it stays outside the
            // custodian path.
            mCurrentValues = new ObservableDictionary<UInt64, Tuple<Object, Boolean>>();
            mMissingMethodNames = new CustodianObservableList<string>(this, "MissingMethodNames");
        }

        /// <summary>
        /// The display name of the jp which is its displayName in the diagram or a text representation of its
        /// settings.
        /// </summary>
        [CalculatedModelProperty]
        [TransientModelProperty]
        [LocalizedStringModelProperty]
        public override string DisplayName
        {
            // Recomputed on every read from JourneyHelper. The empty setter discards writes so
            // nothing can override the calculated name.
            get { return JourneyHelper.GetJourneyPointDisplayName(this); }
            // ReSharper disable once ValueParameterNotUsed
            set { } // readonly since calculated
        }

        /// <summary>
        /// Dictionary of the lock state of all identifier in the script of the jp. Valid (not locked) values
        /// depend on the script definition. Ids unlock automatically while calculating the journey if the
        /// condition which results into the state (include, skipped, ...) changes.
        /// </summary>
        [TransientModelProperty]
        public ObservableDictionary<ulong, Tuple<object, bool>> CurrentValues
        {
            get { return mCurrentValues; }
            // Plain assignment with no PropertyChanged and no Custodians call. Bindings are not
            // told when the dictionary instance is swapped.
            set { mCurrentValues = value; }
        }

        /// <summary>
        /// Reference to the model which is calculated (state or transition) and reached by this
        /// JourneyPoint.
        /// </summary>
        [ApiExposedProperty("ObjectReference", ignoreSet: true, ReadOnly = true)] // id is enough, display name is evil to build here
        public ObservableModelReferenceCachingDisplaynameAndType<BusinessModel> ModelReference
        {
            get { return mModelReference; }
            // Only this setter and ParentModelReference pass AllowModificationInTemporaryState.
            set { Custodians.Instance.SettingValue(this, "ModelReference", ref mModelReference, value, aVal => mModelReference = aVal, CustodianPropertyFlag.Journeys | CustodianPropertyFlag.AllowModificationInTemporaryState); }
        }

        /// <summary>
        /// Reference to the parent model for this jp or null. Parent meaning another journeyPoint which
        /// points to the owner of the state machine for state of this jp or to null for the very first jp.
        /// </summary>
        public ObservableModelReferenceCachingDisplaynameAndType<BusinessModel> ParentModelReference
        {
            get { return mParentModelReference; }
            // Same flags as ModelReference, so both references can be changed together in a
            // temporary state.
            set { Custodians.Instance.SettingValue(this, "ParentModelReference", ref mParentModelReference, value, aVal => mParentModelReference = aVal, CustodianPropertyFlag.Journeys | CustodianPropertyFlag.AllowModificationInTemporaryState); }
        }

        private ObservableModelReferenceCachingDisplaynameAndType<BusinessModel> mModelReference = new ObservableModelReferenceCachingDisplaynameAndType<BusinessModel>();
        private ObservableModelReferenceCachingDisplaynameAndType<BusinessModel> mParentModelReference = new ObservableModelReferenceCachingDisplaynameAndType<BusinessModel>();

        /// <summary>
        /// Returns the type of this journey point.
        /// </summary>
        /// <seealso cref="JourneyPointTypes"/>
        [ApiExposedProperty(ReadOnly = true)]
        public JourneyPointTypes JourneyPointType
        {
            get { return mJourneyPointType; }
            // Goes through Custodians with the Journeys flag, like the other calculated journey
            // values.
            set { Custodians.Instance.SettingValue(this, "JourneyPointType", ref mJourneyPointType, value, aVal => mJourneyPointType = aVal, CustodianPropertyFlag.Journeys); }
        }
 
        /// <summary>
        /// Returns the typ of action which caused this jp.
        /// </summary>
        [ApiExposedProperty(ReadOnly = true)]
        public JourneyActionTypes ReachedByActionType
        {
            get { return mReachedByActionType; }
            set { Custodians.Instance.SettingValue(this, "ReachedByActionType", ref mReachedByActionType, value, aVal => mReachedByActionType = aVal, CustodianPropertyFlag.Journeys); }
        }

        /// <summary>
        /// Index of this jp in the journeyPoint list of the owning journey.
        /// </summary>
        [ApiExposedProperty(ReadOnly = true)]
        public int IdxInJourney
        {
            get { return mIdxInJourney; }
            set { Custodians.Instance.SettingValue(this, "IdxInJourney", ref mIdxInJourney, value, aVal => mIdxInJourney = aVal, CustodianPropertyFlag.Journeys); }
        }

        /// <summary>
        /// -1 means the point has not yet been given a position in the journey's list.
        /// </summary>
        private int mIdxInJourney = -1;

        /// <summary>
        /// A state skipped by "step over" (collapse state) action type get flagged to decide if we need to
        /// evaluate its transitions.
        /// </summary>
        public bool SkippedAtCreation
        {
            get { return mSkippedAtCreation; }
            set { Custodians.Instance.SettingValue(this, "SkippedAtCreation", ref mSkippedAtCreation, value, aVal => mSkippedAtCreation = aVal, CustodianPropertyFlag.Journeys); }
        }

        /// <summary>
        /// Settings of this jp.
        /// </summary>
        public JourneyPointSettings JourneyPointSettings
        {
            get { return mJourneyPointSettings; }
            set { Custodians.Instance.SettingValue(this, "JourneyPointSettings", ref mJourneyPointSettings, value, aVal => mJourneyPointSettings = aVal, CustodianPropertyFlag.Journeys); }
        }

        /// <summary>
        /// Returns the explanation of this JourneyPoint.
        /// </summary>
        [LocalizedStringModelProperty]
        [ApiExposedProperty]
        public string Text
        {
            get { return LocalizationHelper.Instance.GetText(this, "Text"); }
            // The text is not stored in a field. The old value comes from the Text getter and the
            // new one is written through LocalizationHelper.
            set { Custodians.Instance.SettingValue(this, "Text", Text, value, aVal => { LocalizationHelper.Instance.SetText(this, "Text", aVal); }); }
        }

        private Point mPosition = new Point();

        /// <summary>
        /// The position of the jp in the journey diagram.
        /// </summary>
        [MutableModelProperty]
        public Point Position
        {
            get { return mPosition; }
            set { Custodians.Instance.SettingValue(this, "Position", ref mPosition, value, aVal => mPosition = aVal); }
        }

        /// <summary>
        /// New points start at z-index 1.0.
        /// </summary>
        private double mZIndex = 1.0;

        /// <summary>
        /// The Z-Index of the JourneyPoint
        /// </summary>
        [MutableModelProperty]
        public double ZIndex
        {
            get { return mZIndex; }
            set { Custodians.Instance.SettingValue(this, "ZIndex", ref mZIndex, value, aVal => mZIndex = aVal); }
        }
 
        /// <summary>
        /// Stays 0 by 0 until layout assigns a size.
        /// </summary>
        private Size mSize = new Size(0, 0);

        /// <summary>
        /// Current layouting size of the jp.
        /// </summary>
        public Size Size
        {
            get { return mSize; }
            set { Custodians.Instance.SettingValue(this, "Size", ref mSize, value, aVal => mSize = aVal); }
        }

        /// <summary>
        /// Defines the background color.
        /// In this case the color is taken from the model behind the JourneyPoint.
        /// </summary>
        [ApiExposedProperty("Color", ignoreSet: true)]
        [ModelPropertyReadOnlyInTemporaryState]
        [TransientModelProperty]
        public Color BackgroundColor
        {
            // gets color from node meaning flow or state
            get
            {
                // Settings may be null, for example after Dispose clears them. The getter then
                // falls back to a default Color instead of throwing.
                if (mJourneyPointSettings != null)
                {
                    return mJourneyPointSettings.BackgroundColor;
                }

                return new Color();
            }

            // background is ready only on journey model
            set { DebugUtils.Fail("Do not set back ground on journey points! Inform KaLi!"); }
        }

        /// <summary>
        /// External id of this jp.
        /// </summary>
        [ApiExposedProperty]
        public string ExternalId
        {
            get { return mExternalId; }
            set { Custodians.Instance.SettingValue(this, "ExternalId", ref mExternalId, value, aVal => mExternalId = aVal); }
        }
        private String mExternalId = String.Empty;

        private UInt32 mShortId;

        /// <summary>
        /// Short id of the jp. Id is just for human readable ids, unique ids are guids whichever the important
        /// type here.
        /// </summary>
        [ApiExposedProperty]
        public UInt32 ShortId
        {
            get { return mShortId; }
            set { Custodians.Instance.SettingValue(this, "ShortId", ref mShortId, value, aVal => mShortId = aVal, CustodianPropertyFlag.Journeys); }
        }

        /// <summary>
        /// Returns if this jp is in the journeypoint list of a journey.
        /// </summary>
        [TransientModelProperty]
        public override bool IsChained
        {
            get
            {
                // IsOrphan is tested first so Parent is only cast when present. The cast throws if
                // the parent is not a Journey. Contains is a linear search over the journey's
                // list.
                return !IsOrphan && ((Journey) Parent).JourneyPoints.Contains(this);
            }
        }

        /// <summary>
        /// Tells if any script relevant data change. If the value changes the hierarchical list will be
        /// invalidated.
        /// </summary>
        [TransientModelProperty]
        public bool IsInconclusive
        {
            get { return mIsInconclusive; }
            set
            {
                // The field is set before notifying so listeners read the new value. No equality
                // check is made, so every assignment raises the event and invalidates the
                // hierarchical list, even for an unchanged value.
                mIsInconclusive = value;
                RaisePropertyChanged("IsInconclusive");
                HierarchicalListHelper.Invalidate(this, HierarchicalListHelper.InvalidationType.Update);
            }
        }

        /// <summary>
        /// Reference count how many methods have been processed.
        /// </summary>
        [TransientModelProperty]
        public int ProcessedMissingMethods
        {
            get { return mProcessedMissingMethods; }
            set { Custodians.Instance.SettingValue(this, "ProcessedMissingMethods", ref mProcessedMissingMethods, value, aVal => mProcessedMissingMethods = aVal); }
        }

        /// <summary>
        /// List of names which method are defined but are not defined by the current script.
        /// </summary>
        [TransientModelProperty]
        public CustodianObservableList<string> MissingMethodNames
        {
            get { return mMissingMethodNames; }
            // Replacing the whole list bypasses Custodians and only raises PropertyChanged.
            // Holders of the previous list keep the old instance.
            set { mMissingMethodNames = value; RaisePropertyChanged("MissingMethodNames"); }
        }

        /// <summary>
        /// Is set true if any script, condition or flow action, in the journey caused an error.
        /// </summary>
        [TransientModelProperty]
        public bool HasScriptErrors
        {
            get { return mHasScriptErrors; }
            // Same pattern as IsInconclusive: set, notify, invalidate on every assignment, without
            // going through Custodians.
            set { mHasScriptErrors = value; RaisePropertyChanged("HasScriptErrors"); HierarchicalListHelper.Invalidate(this, HierarchicalListHelper.InvalidationType.Update); }
        }

        /// <summary>
        /// Calculated property, shows if caused by a valid path.
        /// </summary>
        [TransientModelProperty]
        public bool IsValidPath
        {
            get { return mIsValidPath; }
            // Same pattern as IsInconclusive: set, notify, invalidate on every assignment, without
            // going through Custodians.
            set { mIsValidPath = value; RaisePropertyChanged("IsValidPath"); HierarchicalListHelper.Invalidate(this, HierarchicalListHelper.InvalidationType.Update); }
        }

        /// <summary>
        /// Indicates if jp is currently processed.
        /// </summary>
        [TransientModelProperty]
        public bool IsRefreshing
        {
            get { return mIsRefreshing; }
            set
            {
                // Same pattern as IsInconclusive: set, notify, invalidate on every assignment,
                // without going through Custodians.
                mIsRefreshing = value;
                RaisePropertyChanged("IsRefreshing");
                HierarchicalListHelper.Invalidate(this, HierarchicalListHelper.InvalidationType.Update);
            }
        }

        /// <summary>
        /// List of all attachments of this JourneyPoint.
        /// </summary>
        [ModelPropertyReadOnlyInTemporaryState]
        [ApiExposedProperty]
        [ModelDependencyReferenceableTypesConstraint]
        public CustodianObservableModelDependencyList Attachments
        {
            get { return mAttachments; }
            set { Custodians.Instance.SettingValue(this, "Attachments", ref mAttachments, value, aVal => mAttachments = aVal); }
        }

        /// <summary>
        /// Technical name (optional) of this instance.
        /// </summary>
        public String OptTechnicalName
        {
            get { return mOptTechnicalName; }
            set { Custodians.Instance.SettingValue(this, "OptTechnicalName", ref mOptTechnicalName, value, aVal => mOptTechnicalName = aVal); }
        }
        private String mOptTechnicalName = String.Empty;

        /// <summary>
        /// Hash table used to look up values of script member methods.
        /// </summary>
        public CustodianObservableDictionary<int, ElravoTuple<string, object>> ExpressionMethodReturnValues
        {
            get { return mExpressionMethodReturnValues; }
            set
            {
                Custodians.Instance.SettingValue(this, "ExpressionMethodReturnValues", ref mExpressionMethodReturnValues, value, aVal => mExpressionMethodReturnValues = aVal);
            }
        }

        /// <summary>
        /// Original expression of the jp.
        /// </summary>
        public String OriginalExpression
        {
            get { return mOriginalExpression; }
            set
            {
                Custodians.Instance.SettingValue(this, "OriginalExpression", ref mOriginalExpression, value, aVal => mOriginalExpression = aVal);
            }
        }
        private string mOriginalExpression;

        /// <summary>
        /// State for editing the display name.
        /// </summary>
        [TransientModelProperty]
        [MutableModelProperty]
        public CDiagramItem.DisplayNameEditStates DisplayNameEditState
        {
            get { return mDisplayNameEditState; }
            set
            {
                // The setter passes the Transient flag. The check below reads the field rather
                // than value, so the UiCreationInfo reset follows what SettingValue actually
                // stored.
                Custodians.Instance.SettingValue(this, "DisplayNameEditState", ref mDisplayNameEditState, value, aVal => mDisplayNameEditState = aVal, CustodianPropertyFlag.Transient);
                // Once editing is Finished the creation info has served its purpose. It is dropped
                // so later layouts do not reuse it.
                if (mDisplayNameEditState == CDiagramItem.DisplayNameEditStates.Finished)
                {
                    UiCreationInfo = null;
                }
            }
        }

        private CDiagramItem.DisplayNameEditStates mDisplayNameEditState;

        /// <summary>
        /// Set diagram item info for layouting if this diagram item is created inside editor.
        /// </summary>
        [MutableModelProperty]
        [TransientModelProperty]
        public DiagramItemUiCreationInfo UiCreationInfo { get; set; }

        /// <summary>
        /// Collection of localized strings defined for this model.
        /// </summary>
        public CustodianObservableModelDictionary<string, ElravoMultiLanguageText> LocalizedStrings
        {
            get { return mLocalizedStrings; }
            set { Custodians.Instance.SettingValue(this, "LocalizedStrings", ref mLocalizedStrings, value, aVal => mLocalizedStrings = aVal); }
        }
        private CustodianObservableModelDictionary<string, ElravoMultiLanguageText> mLocalizedStrings;

        /// <summary>
        /// Called if model is about to be deleted.
        /// </summary>
        public override void Dispose()
        {
            // Dispose calls these references without a null check, so they must never be assigned
            // null. The field initializers guarantee a value at construction.
            mModelReference.Dispose();
            mParentModelReference.Dispose();
            // Disposes the settings, then clears them through the JourneyPointSettings setter. The
            // reset therefore goes through Custodians rather than only nulling the field.
            mJourneyPointSettings.WrappedDispose(() => JourneyPointSettings = null);
            // Attachments and localized strings are owned, so their entries are disposed.
            // ExpressionMethodReturnValues is only cleared and its values are left undisposed.
            mAttachments.ClearAndDispose();
            mLocalizedStrings.ClearAndDispose();
            mExpressionMethodReturnValues.Clear();
            // Runs last so this class's members are released while the base state they are tied to
            // still exists.
            base.Dispose();
        }

        /// <summary>
        /// Provides access to Class schema for generated C# classes.
        /// </summary>
        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            // One schema object is shared by every JourneyPoint.
            get { return sClassSchema; }
        }

        /// <summary>
        /// Provides access to interface schema for the Attachments property.
        /// </summary>
        [TransientModelProperty]
        public IInterfaceSchema AttachmentsInterfaceSchema
        {
            get { return sAttachmentsInterfaceSchema; }
        }

        /// <summary>
        /// Provides access to interface schema for the DisplayName property.
        /// </summary>
        [TransientModelProperty]
        public IInterfaceSchema DisplayNameInterfaceSchema
        {
            get { return sDisplayNameInterfaceSchema; }
        }

        /// <summary>
        /// Provides access to interface schema for the BackgroundColor property.
        /// </summary>
        [TransientModelProperty]
        public IInterfaceSchema BackgroundColorInterfaceSchema
        {
            get { return sBackgroundColorInterfaceSchema; }
        }

        /// <summary>
        /// Provides access to interface schema for the DiagramItem interface.
        /// </summary>
        [TransientModelProperty]
        public IInterfaceSchema DiagramItemInterfaceSchema
        {
            get { return sDiagramItemInterfaceSchema; }
        }

        /// <summary>
        /// Provides access to interface schema for the ShortId property.
        /// </summary>
        [TransientModelProperty]
        public IInterfaceSchema ShortIdInterfaceSchema
        {
            get { return sShortIdInterfaceSchema; }
        }

        /// <summary>
        /// Provides access to interface schema for the JourneyPoint interface.
        /// </summary>
        [TransientModelProperty]
        public IInterfaceSchema JourneyPointInterfaceSchema
        {
            get { return sJourneyPointInterfaceSchema; }
        }

        /// <summary>
        /// Provides access to interface schema for the OptTechnicalName property.
        /// </summary>
        [TransientModelProperty]
        public IInterfaceSchema OptTechnicalNameInterfaceSchema
        {
            get { return sOptTechnicalNameInterfaceSchema; }
        }

        /// <summary>
        /// Returns eventually overridden Type Info of instance.
        /// </summary>
        /// <returns>The TypeInfo of the instance.</returns>
        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            // Returns the same shared instance as StaticTypeInfo, so per-instance and per-type
            // lookups agree.
            get { return sTypeInfo; }
        }

        /// <summary>
        /// Returns eventually overridden Type Info of instance.
        /// </summary>
        /// <returns>The TypeInfo of the instance.</returns>
        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get { return sTypeInfo; }
        }

        /// <summary>
        /// Provides access to interface schema for the LocalizedStrings property.
        /// </summary>
        [TransientModelProperty]
        public IInterfaceSchema LocalizedStringsInterfaceSchema
        {
            get { return sLocalizedStringsInterfaceSchema; }
        }
    }
}
