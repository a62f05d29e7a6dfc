// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Windows;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Scripting;
using Elravo.Tools.StaticUtils;
using Color = Elravo.ModelFramework.Types.Color;

namespace Elravo.ModelFramework
{
    /// <summary>Model drawn in a diagram: position, size, z-order, background colour.</summary>
    public abstract class DiagramItem : BusinessModel, IDiagramItem, ICDiagramItem, IModelWithBackgroundColor, ICBackgroundColor, IModelWithShortId, ICShortId, IModelWithDisplayName, ICDisplayName, IModelWithLocalizedStrings, ICLocalizedStrings
    {
        private Color mBackgroundColor = new Color();
        private Point mPosition;
        private Size mSize;
        private double mZIndex;
        private CDiagramItem.DisplayNameEditStates mDisplayNameEditState;
        private CustodianObservableModelDictionary<string, ElravoMultiLanguageText> mLocalizedStrings;

        public new static TypeInfo StaticTypeInfo
        {
            get { return TypeInfoManager.GetTypeInfo(typeof(DiagramItem)); }
        }

        public Color BackgroundColor
        {
            get { return mBackgroundColor; }
            set { Custodians.Instance.SettingValue(this, CBackgroundColor.BackgroundColorProperty, mBackgroundColor, value, aVal => mBackgroundColor = aVal); }
        }

        public Point Position
        {
            get { return mPosition; }
            set { Custodians.Instance.SettingValue(this, "Position", mPosition, value, aVal => mPosition = aVal); }
        }

        public Size Size
        {
            get { return mSize; }
            set { Custodians.Instance.SettingValue(this, "Size", mSize, value, aVal => mSize = aVal); }
        }

        public double ZIndex
        {
            get { return mZIndex; }
            set { Custodians.Instance.SettingValue(this, "ZIndex", mZIndex, value, aVal => mZIndex = aVal); }
        }

        public CDiagramItem.DisplayNameEditStates DisplayNameEditState
        {
            get { return mDisplayNameEditState; }
            set { Custodians.Instance.SettingValue(this, "DisplayNameEditState", mDisplayNameEditState, value, aVal => mDisplayNameEditState = aVal, CustodianPropertyFlag.Transient); }
        }

        /// <summary>Texts per language of the localized properties (DisplayName, Text ...) by property name.</summary>
        public CustodianObservableModelDictionary<string, ElravoMultiLanguageText> LocalizedStrings
        {
            get { return mLocalizedStrings ?? (mLocalizedStrings = new CustodianObservableModelDictionary<string, ElravoMultiLanguageText>(this, "LocalizedStrings")); }
            set { Custodians.Instance.SettingValue(this, "LocalizedStrings", mLocalizedStrings, value, aVal => mLocalizedStrings = aVal); }
        }

        /// <summary>The item's own (rich) text, localized like DisplayName.</summary>
        public virtual string Text
        {
            get { return Utils.LocalizationHelper.Instance.GetText(this, "Text"); }
            set { Custodians.Instance.SettingValue(this, "Text", Text, value, aVal => Utils.LocalizationHelper.Instance.SetText(this, "Text", aVal)); }
        }

        public virtual IInterfaceSchema DiagramItemInterfaceSchema
        {
            get { return SchemaRegistry.Instance.GetInterfaceSchema(typeof(ICDiagramItem)); }
        }

        public virtual IInterfaceSchema BackgroundColorInterfaceSchema
        {
            get { return SchemaRegistry.Instance.GetInterfaceSchema(typeof(ICBackgroundColor)); }
        }

        public virtual IInterfaceSchema ShortIdInterfaceSchema
        {
            get { return SchemaRegistry.Instance.GetInterfaceSchema(typeof(ICShortId)); }
        }

        public virtual IInterfaceSchema LocalizedStringsInterfaceSchema
        {
            get { return SchemaRegistry.Instance.GetInterfaceSchema(typeof(ICLocalizedStrings)); }
        }

        public virtual IInterfaceSchema DisplayNameInterfaceSchema
        {
            get { return SchemaRegistry.Instance.GetInterfaceSchema(typeof(ICDisplayName)); }
        }
    }

    /// <summary>Diagram item with input and output pins.</summary>
    public abstract class ConnectableModel : DiagramItem, IConnectableModel, ICConnectableModel
    {
        public const string InputPinsProperty = "InputPins";
        public const string OutputPinsProperty = "OutputPins";

        private CustodianObservableModelList<Pin> mInputPins;
        private CustodianObservableModelList<Pin> mOutputPins;

        public virtual CustodianObservableModelList<Pin> InputPins
        {
            get { return mInputPins ?? (mInputPins = new CustodianObservableModelList<Pin>(this, InputPinsProperty)); }
            set { mInputPins = value; }
        }

        public virtual CustodianObservableModelList<Pin> OutputPins
        {
            get { return mOutputPins ?? (mOutputPins = new CustodianObservableModelList<Pin>(this, OutputPinsProperty)); }
            set { mOutputPins = value; }
        }

        public virtual IInterfaceSchema ConnectableModelInterfaceSchema
        {
            get { return SchemaRegistry.Instance.GetInterfaceSchema(typeof(ICConnectableModel)); }
        }
    }

    /// <summary>Folder created once per project with a fixed id and a system name.</summary>
    public abstract class SystemFolder : ConnectableModel
    {
        private string mSystemName = string.Empty;

        protected SystemFolder(ulong aFixedId, string aSystemName)
        {
            if (aFixedId != 0)
            {
                Id = aFixedId;
                UseStaticId = true;
            }
            mSystemName = aSystemName ?? string.Empty;
        }

        public string SystemName
        {
            get { return mSystemName; }
            set { Custodians.Instance.SettingValue(this, "SystemName", mSystemName, value, aVal => mSystemName = aVal); }
        }
    }

    /// <summary>Folder the user creates.</summary>
    public abstract class UserFolder : DiagramItem, IModelWithOptTechnicalName
    {
        private string mOptTechnicalName = string.Empty;

        public string OptTechnicalName
        {
            get { return mOptTechnicalName; }
            set { Custodians.Instance.SettingValue(this, "OptTechnicalName", mOptTechnicalName, value, aVal => mOptTechnicalName = aVal); }
        }

        public virtual IInterfaceSchema OptTechnicalNameInterfaceSchema
        {
            get { return SchemaRegistry.Instance.GetInterfaceSchema(typeof(ICOptTechnicalName)); }
        }
    }

    public enum PinType
    {
        Input,
        Output
    }

    /// <summary>Input or output pin of a connectable model.</summary>
    [ClassId(5)]
    [Version(3)]
    public class Pin : BusinessModel, IModelWithExpression, ICPin, ICDisplayName
    {
        public const string PinIndexProperty = "PinIndex";

        public enum PropertyID : ushort
        {
            DisplayName = 1,
            Expression = 2
        }

        public enum PropertyInterfaceID : ushort
        {
            DisplayName = 1,
            Expression = 37
        }

        private string mExpression = string.Empty;

        public PinType PinType
        {
            get { return ParentPropertyName == ConnectableModel.InputPinsProperty ? PinType.Input : PinType.Output; }
        }

        public int PinIndex
        {
            get
            {
                ConnectableModel vOwner = Parent as ConnectableModel;
                return vOwner == null ? -1 : (PinType == PinType.Input ? vOwner.InputPins : vOwner.OutputPins).IndexOf(this);
            }
        }

        public string Expression
        {
            get { return mExpression; }
            set { Custodians.Instance.SettingValue(this, "Expression", mExpression, value, aVal => mExpression = aVal); }
        }

        public virtual IInterfaceSchema PinInterfaceSchema
        {
            get { return SchemaRegistry.Instance.GetInterfaceSchema(typeof(ICPin)); }
        }

        public virtual IInterfaceSchema DisplayNameInterfaceSchema
        {
            get { return SchemaRegistry.Instance.GetInterfaceSchema(typeof(ICDisplayName)); }
        }
    }

    /// <summary>Connection from an output pin to an input pin.</summary>
    public class Connection : BusinessModel
    {
        private string mLabel = string.Empty;
        private bool mShowLabel;
        private ModelReference<Pin> mSourcePin = new ModelReference<Pin>();
        private ModelReference<Pin> mTargetPin = new ModelReference<Pin>();

        public string Label
        {
            get { return mLabel; }
            set { Custodians.Instance.SettingValue(this, "Label", mLabel, value, aVal => mLabel = aVal); }
        }

        public bool ShowLabel
        {
            get { return mShowLabel; }
            set { Custodians.Instance.SettingValue(this, "ShowLabel", mShowLabel, value, aVal => mShowLabel = aVal); }
        }

        public ModelReference<Pin> SourcePin
        {
            get { return mSourcePin; }
            set { Custodians.Instance.SettingValue(this, "SourcePin", mSourcePin, value, aVal => mSourcePin = aVal); }
        }

        public ModelReference<Pin> TargetPin
        {
            get { return mTargetPin; }
            set { Custodians.Instance.SettingValue(this, "TargetPin", mTargetPin, value, aVal => mTargetPin = aVal); }
        }
    }

    /// <summary>Notifying model of the UI side, not held in the repository.</summary>
    public abstract class UiModel : PropertyChangedNotifier, IDisposable
    {
        public abstract TypeInfo TypeInfo { get; }

        public virtual void Dispose()
        {
            ClearHandlers();
        }
    }
}
