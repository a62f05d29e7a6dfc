using System;
using System.ComponentModel;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Descriptors;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using ZenreLio.Assets;
using ZenreLio.Story;
using ZenreLio.Story.Tools;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Tool;

namespace ZenreLio.Journeys
{
  /// <summary>
  /// Implementation of the business model 'ProjectSettingsJourneys'.
  /// </summary>
  [DisplayNameByApplication]
  [ClassId(70)]
  [Version(2)]
  public sealed class ProjectSettingsJourneys : Elravo.ModelFramework.DiagramItem, IQueryableModel, Elravo.ModelFramework.Events.IModelUnchainingHandler, Elravo.ModelFramework.Events.IModelChainedHandler, ZenreLio.General.ProjectSettings.IProjectSettings, Elravo.ModelFramework.ICParent, IJourneySettings, IJourneyPointSettings, IModelWithProjectPartition, ICProjectPartition, ICJourneyPointSettings, ICJourneySettings, Elravo.ModelFramework.IModelWithDisplayName, Elravo.ModelFramework.ICDisplayName
 {
    #region MemberVariables

    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    private string mDisplayName = string.Empty;
    /// <summary>
    /// Unlike JourneyPointSettings, each field here starts at an explicit default, so new project
    /// settings do not begin at the zero member of each enum.
    /// </summary>
    private JourneyPointBackgroundColorModes mBackgroundColorMode = JourneyPointBackgroundColorModes.Custom;
    /// <summary>
    /// Components are byte values over 255: 0.19215687 = 49/255, 0.27450982 = 70/255, 0.2901961 =
    /// 74/255, and the last is 1f.
    /// </summary>
    private Elravo.ModelFramework.Types.Color mBackgroundColor = new Elravo.ModelFramework.Types.Color(0.19215687f, 0.27450982f, 0.2901961f, 1f);
    private JourneyPointBackgroundImageModes mBackgroundImageMode = JourneyPointBackgroundImageModes.FromNode;
    private JourneyPointBackgroundColorGradientModes mBackgroundColorGradientMode = JourneyPointBackgroundColorGradientModes.On;
    /// <summary>
    /// Created here, so the wrapper exists from construction. Dispose calls it without a null
    /// check, so it must hold a wrapper when disposed.
    /// </summary>
    private Elravo.ModelFramework.ObservableModelReferenceCachingDisplayname<ZenreLio.Assets.Asset> mBackgroundImage = new Elravo.ModelFramework.ObservableModelReferenceCachingDisplayname<ZenreLio.Assets.Asset>();
    private JourneyPointBackgroundImagePositioningModes mBackgroundImagePositioningMode = JourneyPointBackgroundImagePositioningModes.Filling;
    private JourneyPointDurationModes mDurationMode = JourneyPointDurationModes.Fixed;
    /// <summary>
    /// Same initial Duration as JourneyPointSettings.
    /// </summary>
    private Int32 mDuration = 10;
    private JourneyPointTransitionModes mTransitionMode = JourneyPointTransitionModes.Animated;

    #endregion //MemberVariables

    #region Schema
    #region ClassSchema

    /// <summary>
    /// Static, so every instance shares one class schema.
    /// </summary>
    private static IClassSchema sClassSchema = null;

    #endregion //ClassSchema

    #region InterfaceSchemata

    /// <summary>
    /// The interface schemata are static as well. The three exposed through override getters
    /// replace the DiagramItem base ones; the others are new members.
    /// </summary>
    private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
    private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
    private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
    private static IInterfaceSchema sShortIdInterfaceSchema = null;
    /// <summary>
    /// CJourneySettings.GetProperty indexes into this schema's property list.
    /// </summary>
    private static IInterfaceSchema sJourneySettingsInterfaceSchema = null;
    /// <summary>
    /// CJourneyPointSettings.GetProperty indexes into this schema's property list.
    /// </summary>
    private static IInterfaceSchema sJourneyPointSettingsInterfaceSchema = null;

    #endregion //InterfaceSchemata
    #endregion //Schema

    #region Type

    /// <summary>
    /// Looked up once when the type initialises, and shared by StaticTypeInfo and TypeInfo.
    /// </summary>
    private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (ZenreLio.Journeys.ProjectSettingsJourneys));
          #region StaticTypeInfo
      /// <summary>
      /// Static accessor for <see cref="Elravo.Tools.StaticUtils.TypeInfo"/> of this instance. Use this to lower the need for reflection.
      /// </summary>
      [TransientModelProperty]
      public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo {
        get { return sTypeInfo; }
      }
      #endregion // StaticTypeInfo
    
    #endregion //Type

    #region Construction & Destruction

    #region Destruction

    /// <summary>
    ///  Initiates the disposal of the object.
    /// </summary>
    public override void Dispose()
    {
      // Disposes the image reference wrapper before the base.
      mBackgroundImage.Dispose();

      base.Dispose();
    }

    #endregion //Destruction
    #endregion //Construction & Destruction

    #region ModelProperties

    #region BackgroundColorMode

      /// <summary>
      /// The accessor for BackgroundColorMode. Use <see cref="CJourneyPointSettings.BackgroundColorModeProperty"/> as property name accessor.
      /// </summary>
      /// <value>The current BackgroundColorMode.</value>
      public JourneyPointBackgroundColorModes BackgroundColorMode
      {
        get { return mBackgroundColorMode; }
        set 
        {
          // The field changes only through the lambda passed to the custodian. The name must equal
          // the CJourneyPointSettings constant, so anything keyed on that name sees the change.
          Custodians.Instance.SettingValue(this,
                CJourneyPointSettings.BackgroundColorModeProperty, mBackgroundColorMode, value, 
                aVal => mBackgroundColorMode = aVal, CustodianPropertyFlag.None);
        }
      }
    #endregion //BackgroundColorMode
    #region BackgroundColorGradientMode

      /// <summary>
      /// The accessor for BackgroundColorGradientMode. Use <see cref="CJourneyPointSettings.BackgroundColorGradientModeProperty"/> as property name accessor.
      /// </summary>
      /// <value>The current BackgroundColorGradientMode.</value>
      public JourneyPointBackgroundColorGradientModes BackgroundColorGradientMode
      {
        get { return mBackgroundColorGradientMode; }
        set 
        {
          Custodians.Instance.SettingValue(this,
                CJourneyPointSettings.BackgroundColorGradientModeProperty, mBackgroundColorGradientMode, value, 
                aVal => mBackgroundColorGradientMode = aVal, CustodianPropertyFlag.None);
        }
      }
    #endregion //BackgroundColorGradientMode
    #region BackgroundColor

      /// <summary>
      /// The accessor for BackgroundColor. Use <see cref="CJourneyPointSettings.BackgroundColorProperty"/> as property name accessor.
      /// </summary>
      /// <value>The current BackgroundColor.</value>
      public Elravo.ModelFramework.Types.Color BackgroundColor
      {
        get { return mBackgroundColor; }
        set 
        {
          Custodians.Instance.SettingValue(this,
                CJourneyPointSettings.BackgroundColorProperty, mBackgroundColor, value, 
                aVal => mBackgroundColor = aVal, CustodianPropertyFlag.None);
        }
      }
    #endregion //BackgroundColor
    #region BackgroundImageMode

      /// <summary>
      /// The accessor for BackgroundImageMode. Use <see cref="CJourneyPointSettings.BackgroundImageModeProperty"/> as property name accessor.
      /// </summary>
      /// <value>The current BackgroundImageMode.</value>
      public JourneyPointBackgroundImageModes BackgroundImageMode
      {
        get { return mBackgroundImageMode; }
        set 
        {
          Custodians.Instance.SettingValue(this,
                CJourneyPointSettings.BackgroundImageModeProperty, mBackgroundImageMode, value, 
                aVal => mBackgroundImageMode = aVal, CustodianPropertyFlag.None);
        }
      }
    #endregion //BackgroundImageMode
    #region BackgroundImage

      /// <summary>
      /// The accessor for BackgroundImage. Use <see cref="CJourneyPointSettings.BackgroundImageProperty"/> as property name accessor.
      /// </summary>
      /// <value>The current BackgroundImage.</value>
      public ObservableModelReferenceCachingDisplayname<ZenreLio.Assets.Asset> BackgroundImage
      {
        get { return mBackgroundImage; }
        set 
        {
          // The only property here that passes a flag other than None. It holds a model reference
          // wrapper, not a plain value.
          Custodians.Instance.SettingValue(this,
                CJourneyPointSettings.BackgroundImageProperty, mBackgroundImage, value, 
                aVal => mBackgroundImage = aVal, CustodianPropertyFlag.ObservableModelReference);
        }
      }
    #endregion //BackgroundImage
    #region BackgroundImagePositioningMode

      /// <summary>
      /// The accessor for BackgroundImagePositioningMode. Use <see cref="CJourneyPointSettings.BackgroundImagePositioningModeProperty"/> as property name accessor.
      /// </summary>
      /// <value>The current BackgroundImagePositioningMode.</value>
      public JourneyPointBackgroundImagePositioningModes BackgroundImagePositioningMode
      {
        get { return mBackgroundImagePositioningMode; }
        set 
        {
          Custodians.Instance.SettingValue(this,
                CJourneyPointSettings.BackgroundImagePositioningModeProperty, mBackgroundImagePositioningMode, value, 
                aVal => mBackgroundImagePositioningMode = aVal, CustodianPropertyFlag.None);
        }
      }
    #endregion //BackgroundImagePositioningMode
    #region DurationMode

      /// <summary>
      /// The accessor for DurationMode. Use <see cref="CJourneyPointSettings.DurationModeProperty"/> as property name accessor.
      /// </summary>
      /// <value>The current DurationMode.</value>
      public JourneyPointDurationModes DurationMode
      {
        get { return mDurationMode; }
        set 
        {
          Custodians.Instance.SettingValue(this,
                CJourneyPointSettings.DurationModeProperty, mDurationMode, value, 
                aVal => mDurationMode = aVal, CustodianPropertyFlag.None);
        }
      }
    #endregion //DurationMode
    #region Duration

      /// <summary>
      /// The accessor for Duration. Use <see cref="CJourneyPointSettings.DurationProperty"/> as property name accessor.
      /// </summary>
      /// <value>The current Duration.</value>
      public Int32 Duration
      {
        get { return mDuration; }
        set 
        {
          // The value is passed on as is. No range check happens in this setter, so zero or
          // negative durations reach the custodian unchanged.
          Custodians.Instance.SettingValue(this,
                CJourneyPointSettings.DurationProperty, mDuration, value, 
                aVal => mDuration = aVal, CustodianPropertyFlag.None);
        }
      }
    #endregion //Duration
    #region TransitionMode

      /// <summary>
      /// The accessor for TransitionMode. Use <see cref="CJourneySettings.TransitionModeProperty"/> as property name accessor.
      /// </summary>
      /// <value>The current TransitionMode.</value>
      public JourneyPointTransitionModes TransitionMode
      {
        get { return mTransitionMode; }
        set 
        {
          // Named by CJourneySettings, not CJourneyPointSettings, since TransitionMode belongs
          // only to the journey settings interface.
          Custodians.Instance.SettingValue(this,
                CJourneySettings.TransitionModeProperty, mTransitionMode, value, 
                aVal => mTransitionMode = aVal, CustodianPropertyFlag.None);
        }
      }
    #endregion //TransitionMode
    #region DisplayName

      /// <summary>
      /// The accessor for DisplayName.
      /// </summary>
      /// <value>The current DisplayName.</value>
      public override string DisplayName
      {
        // Overrides the DiagramItem display name with a field stored here.
        get { return mDisplayName; }
        set 
        {
          // Uses a literal name, since DisplayName has no constant in the Journeys name classes.
          Custodians.Instance.SettingValue(this,
                "DisplayName", mDisplayName, value, 
                aVal => mDisplayName = aVal, CustodianPropertyFlag.None);
        }
      }
    #endregion //DisplayName

    #endregion //ModelProperties

    #region Non-ModelProperties

    #region InterfaceProjections

      #region TypeInterface

      /// <summary>
      /// Static accessor for <see cref="Elravo.ModelFramework.Schema.IClassSchema"/> of this instance. For accessing properties using <see cref="Elravo.ModelFramework.Schema.IClassSchema.Properties"/> which is undefined at compile time.
      /// </summary>
      [TransientModelProperty]
      public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema {
        // Returns the static field, which is null until a schema is stored there.
        get { return sClassSchema; }
      }
      /// <summary>
      /// Static accessor for <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema"/> of this instance. For accessing properties using <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema.Properties"/> which is undefined at compile time.
      /// </summary>
      [TransientModelProperty]
      public Elravo.ModelFramework.Schema.IInterfaceSchema DisplayNameInterfaceSchema {
        get { return sDisplayNameInterfaceSchema; }
      }
      /// <summary>
      /// Static accessor for <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema"/> of this instance. For accessing properties using <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema.Properties"/> which is undefined at compile time.
      /// </summary>
      [TransientModelProperty]
      public override Elravo.ModelFramework.Schema.IInterfaceSchema BackgroundColorInterfaceSchema {
        // Overrides the base getter, so base members reading this schema see the static field of
        // this class.
        get { return sBackgroundColorInterfaceSchema; }
      }
      /// <summary>
      /// Static accessor for <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema"/> of this instance. For accessing properties using <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema.Properties"/> which is undefined at compile time.
      /// </summary>
      [TransientModelProperty]
      public override Elravo.ModelFramework.Schema.IInterfaceSchema DiagramItemInterfaceSchema {
        get { return sDiagramItemInterfaceSchema; }
      }
      /// <summary>
      /// Static accessor for <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema"/> of this instance. For accessing properties using <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema.Properties"/> which is undefined at compile time.
      /// </summary>
      [TransientModelProperty]
      public override Elravo.ModelFramework.Schema.IInterfaceSchema ShortIdInterfaceSchema {
        get { return sShortIdInterfaceSchema; }
      }
      /// <summary>
      /// Static accessor for <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema"/> of this instance. For accessing properties using <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema.Properties"/> which is undefined at compile time.
      /// </summary>
      [TransientModelProperty]
      public Elravo.ModelFramework.Schema.IInterfaceSchema JourneySettingsInterfaceSchema {
        // Not an override. The journey interfaces add this member, and ICJourneySettings callers
        // reach it here.
        get { return sJourneySettingsInterfaceSchema; }
      }
      /// <summary>
      /// Static accessor for <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema"/> of this instance. For accessing properties using <see cref="Elravo.ModelFramework.Schema.IInterfaceSchema.Properties"/> which is undefined at compile time.
      /// </summary>
      [TransientModelProperty]
      public Elravo.ModelFramework.Schema.IInterfaceSchema JourneyPointSettingsInterfaceSchema {
        // CJourneyPointSettings.GetProperty reaches this getter through ICJourneyPointSettings.
        get { return sJourneyPointSettingsInterfaceSchema; }
      }
      #endregion //TypeInterface

    #endregion //InterfaceProjections

    #region Type

      #region InstanceTypeInfo

      /// <summary>
      /// Instance accessor for <see cref="Elravo.Tools.StaticUtils.TypeInfo"/> of this instance. Use this to lower the need for reflection.
      /// </summary>
      [TransientModelProperty]
      public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo {
        // Same object as StaticTypeInfo, so instance and static lookups agree.
        get { return sTypeInfo; }
      }
      #endregion // InstanceTypeInfo
    #endregion //Type
	
	#endregion //NonModelProperties
	
 } //ProjectSettingsJourneys 
}  // namespace ZenreLio.Journeys
