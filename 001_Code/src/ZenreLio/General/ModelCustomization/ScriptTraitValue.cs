/*
 * Defines a trait value model whose value is a ScriptTraitExpression, with a placeholder that
 * always reads as empty and a script type that always reads as Text. Every instance passes the
 * same fixed id, built once from a constant GUID, to the TraitValue base constructor. The
 * constructor registers two validator types, one for a mandatory value and one for script content,
 * inside DoInCustodianMode. The Value setter routes changes through the custodian as a reference.
 */
using System;
using System.Collections.Generic;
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
using Elravo.ModelFramework.Utils;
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
  [ClassId(156)]
  [ZalreZo.Bootstrapping.RunClassConstructorOnStartUp]
  [TransientModel]
  public class ScriptTraitValue : TraitValue, IScriptTraitValue
  {
    #region fields

    /// <summary>
    /// Computed once when the class is initialized and shared by every instance through base(sId).
    /// </summary>
    public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{0BCF968E-97BB-48B4-A65D-734B8D2B0CAE}"));

    /// <summary>
    /// Both static schema fields start as null; ClassSchema and ScriptTraitValueInterfaceSchema
    /// return them unchanged.
    /// </summary>
    private static IClassSchema sClassSchema = null;

    private static IInterfaceSchema sScriptTraitValueInterfaceSchema = null;

    private ScriptTraitExpression mValue;


    #endregion // fields
    #region constructors

    public ScriptTraitValue() : base(sId)
    {
      // The validator list is changed inside DoInCustodianMode rather than directly, and the
      // lambda receives the model as mdl.
      this.DoInCustodianMode(mdl =>
        {
          // AddRange appends both type infos in one call, the mandatory value validator first and
          // the script value validator second, after any entries already in ValidatorTypes.
          mdl.ValidatorTypes.AddRange(
          new[]
          {
            TypeInfoManager.GetTypeInfo(typeof(TraitMandatoryValueValidator)),
            TypeInfoManager.GetTypeInfo(typeof(TraitScriptValueValidator)),
          });
        }
      );
    }

    #endregion // constructors
    #region properties

    public ScriptTraitExpression Value
    {
      get { return mValue; }
      // Stores a reference to the expression model, and only the lambda passed to SettingValue
      // writes the field.
      set
      {
        Custodians.Instance.SettingValue
          (
            this,
            "Value",
              mValue,
            value,
            aVal => mValue = aVal,
            CustodianPropertyFlag.MakeReference);
      }
    }

    /// <summary>
    /// Read-only with no setter, so this class offers no way to change it.
    /// </summary>
    public string PlaceholderValue
    {
      get { return string.Empty; }
    }

    /// <summary>
    /// Fixed at ScriptExpressionTypes.Text for every instance, with no setter.
    /// </summary>
    public ScriptExpressionTypes ScriptType
    {
      get { return ScriptExpressionTypes.Text; }
    }

    [TransientModelProperty]
    public override IClassSchema ClassSchema { get { return sClassSchema; } }

    [TransientModelProperty]
    public IInterfaceSchema ScriptTraitValueInterfaceSchema { get { return sScriptTraitValueInterfaceSchema; } }

    #endregion // properties
    #region static reflection

    //the type info is initialized late (and not in the constructor),
    // because during constructor execution the schema isn't fully set up yet.

    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(ScriptTraitValue));

    [TransientModelProperty]
    public override TypeInfo TypeInfo { get { return sTypeInfo; } }

    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

    #endregion // static reflection
  }
}
