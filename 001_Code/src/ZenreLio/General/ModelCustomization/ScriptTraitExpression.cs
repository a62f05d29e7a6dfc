/*
 * Defines a business model that holds a script expression string and reacts to changes in global
 * script variables. While the model is in a partition, it is subscribed to
 * ScriptingManager.Instance.GlobalVariablesModified, and each such event is passed to
 * TraitOverrideValueModelCustodian.HandleTraitValuePropertyChanged with this model.
 * OnPartitionChanging removes the subscription and OnPartitionChanged adds it again, so the two
 * overrides must run as a pair around each partition change. Writes to Expression go through the
 * custodian with the MakeProperty flag.
 */
using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Converters;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Enums;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Extensions;
using Elravo.ModelFramework.Guards;
using Elravo.ModelFramework.Interactivity;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Internals;
using Elravo.ModelFramework.IO;
using Elravo.ModelFramework.Models.Asset;
using Elravo.ModelFramework.Models.Asset.Image;
using Elravo.ModelFramework.Models.Asset.Locale;
using Elravo.ModelFramework.Models.Asset.LocalizationMapping;
using Elravo.ModelFramework.Models.Asset.Localizer;
using Elravo.ModelFramework.Models.Asset.Script;
using Elravo.ModelFramework.Models.Asset.Sound;
using Elravo.ModelFramework.Models.Asset.Source;
using Elravo.ModelFramework.Models.Asset.Text;
using Elravo.ModelFramework.Models.Asset.Translation;
using Elravo.ModelFramework.Models.Asset.Translation.Action;
using Elravo.ModelFramework.Models.Asset.Translation.SourceTrait;
using Elravo.ModelFramework.Models.Asset.Translation.Trait;
using Elravo.ModelFramework.Models.Common;
using Elravo.ModelFramework.Operations;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Search;
using Elravo.ModelFramework.Transactions;
using Elravo.ModelFramework.Validation;
using Elravo.ModelFramework.Validation.Validators;
using Elravo.Tools.StaticUtils;
using Elravo.Tools.IDs;
using Elravo.Diagnostics;
using Elravo.ModelFramework.Diagnostics;
using Elravo.ModelFramework.ViewModels;
using Elravo.ModelFramework.Enums.Binaries;
using Elravo.ModelFramework.Scripting;
using Elravo.Editor.Scripting;
using ZenreLio.General.ModelCustomization.Tools;

namespace ZenreLio.General.ModelCustomization
{
  [ClassId(161)]
  public class ScriptTraitExpression : BusinessModel, IScriptTraitExpression
  {
    #region fields

    /// <summary>
    /// Two interface schemas are kept, one for each interface schema property, and all three static
    /// schema fields begin as null.
    /// </summary>
    private static IInterfaceSchema sScriptExpressionInterfaceSchema = null;

    private static IClassSchema sClassSchema = null;

    private static IInterfaceSchema sScriptTraitExpressionInterfaceSchema = null;

    /// <summary>
    /// Starts as the empty string, so Expression reads as empty rather than null before anything is
    /// assigned.
    /// </summary>
    private string mExpression = string.Empty;

    #endregion // fields
    #region constructors

    public ScriptTraitExpression() : base()
    {

    }

    /// <summary>
    /// Unsubscribing before the move keeps the handler from staying attached across it. Removing a
    /// handler that was never added has no effect on a .NET event.
    /// </summary>
    protected override void OnPartitionChanging()
    {
      ScriptingManager.Instance.GlobalVariablesModified -= OnGlobalVariablesModified;
    }

    /// <summary>
    /// Subscribes again after the move. If this ran twice with no OnPartitionChanging in between,
    /// the handler would be attached twice and would run twice per event.
    /// </summary>
    protected override void OnPartitionChanged()
    {
      ScriptingManager.Instance.GlobalVariablesModified += OnGlobalVariablesModified;
    }

    #endregion // constructors
    #region overrides

    /// <summary>
    /// Ignores the sender and arguments, so every global variable change leads to one
    /// HandleTraitValuePropertyChanged call for this expression.
    /// </summary>
    public void OnGlobalVariablesModified(object aSender, EventArgs aArgs)
    {
      TraitOverrideValueModelCustodian.HandleTraitValuePropertyChanged(this);
    }

    #endregion // overrides
    #region properties

    /// <summary>
    /// Expression 
    /// 
    /// </summary>
    [ApiExposedProperty]
    public string Expression
    {
      get { return mExpression; }
      set
      {
        // The property name is passed as a literal, and the flag is MakeProperty, unlike the
        // model-typed properties of the neighboring classes, which pass MakeReference.
        Custodians.Instance.SettingValue
        (
          this,
          "Expression",
          mExpression,
          value,
          aVal => mExpression = aVal,
          CustodianPropertyFlag.MakeProperty);
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema ScriptExpressionInterfaceSchema { get { return sScriptExpressionInterfaceSchema; } }

    [TransientModelProperty]
    public override IClassSchema ClassSchema { get { return sClassSchema; } }

    [TransientModelProperty]
    public IInterfaceSchema ScriptTraitExpressionInterfaceSchema { get { return sScriptTraitExpressionInterfaceSchema; } }

    #endregion // properties
    #region static reflection

    //the type info is initialized late (and not in the constructor),
    // because during constructor execution the schema isn't fully set up yet.

    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(ScriptTraitExpression));

    [TransientModelProperty]
    public override TypeInfo TypeInfo { get { return sTypeInfo; } }

    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

    #endregion // static reflection
  }
}
