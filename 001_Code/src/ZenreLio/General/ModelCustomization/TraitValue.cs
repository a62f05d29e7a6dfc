/*
 * Provides an abstract base for trait value models whose Id the creator passes in, which fits
 * UseStaticId always returning true. The constructor builds the owned localized-name text and two
 * custodian collections, then adds six validator type infos to ValidatorTypes. The name and layout
 * members named in CTraitValue.Properties return fixed defaults here. LocalizedName,
 * PropertyValidatorTypes and ValidatorTypes carry the real state. Replacing a collection goes
 * through Custodians.SettingValue with the MakeReference flag.
 */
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
  /// <summary>
  /// Abstract with ClassId 60, so only subclasses are created.
  /// </summary>
  [ClassId(60)]
  public abstract class TraitValue : TraitBase, ITraitValue
  {
    #region nested types

    /// <summary>
    /// language mode of values
    /// </summary>
    public enum LocalizationModes
    {
      Application,
      Project,
    }

    #endregion // nested types
    #region fields

    /// <summary>
    /// Readonly and owned by this model: it is created in the constructor with this model as Parent
    /// and disposed in Dispose.
    /// </summary>
    private readonly Elravo.ModelFramework.Localization.ElravoMultiLanguageText mLocalizedName;

    private static IClassSchema sClassSchema = null;

    private static IInterfaceSchema sTraitValueInterfaceSchema = null;

    private CustodianObservableDictionary<string, List<Elravo.Tools.StaticUtils.TypeInfo>> mPropertyValidatorTypes;

    private CustodianObservableList<Elravo.Tools.StaticUtils.TypeInfo> mValidatorTypes;


    #endregion // fields
    #region constructors

    protected TraitValue(ulong aId) : base()
    {
      // The caller supplies the Id, which fits UseStaticId always reporting true.
      Id = aId;

      mLocalizedName = ModelGenerator.Make<Elravo.ModelFramework.Localization.ElravoMultiLanguageText>(this);
      mLocalizedName.Parent = this;
      // Both collections must exist before the custodian block below, because that block reads
      // ValidatorTypes.
      mPropertyValidatorTypes = new CustodianObservableDictionary<string, List<TypeInfo>>(this, "PropertyValidatorTypes");
      mValidatorTypes = new CustodianObservableList<TypeInfo>(this, "ValidatorTypes");


      // Seeding runs through DoInCustodianMode. ValidatorTypes is marked as a unique-elements
      // list, and all six type infos here are distinct.
      this.DoInCustodianMode(mdl =>
        {
          mdl.ValidatorTypes.AddRange(
          new[]
          {
            TypeInfoManager.GetTypeInfo(typeof(TraitValueLocalizedNameNonEmptyValidator)),
            TypeInfoManager.GetTypeInfo(typeof(TraitValueLocalizedNameUniqueValidator)),
            TypeInfoManager.GetTypeInfo(typeof(TraitValueTechnicalNameNonEmptyValidator)),
            TypeInfoManager.GetTypeInfo(typeof(TraitValueTechnicalNameUniqueValidator)),
            TypeInfoManager.GetTypeInfo(typeof(TraitValueTechnicalNameFormatValidator)),
            TypeInfoManager.GetTypeInfo(typeof(TraitValueTechnicalNameReservedValidator)),
          });
        }
      );
    }

    public override void Dispose()
    {
      // The owned localized text is disposed first, then the base cleanup runs.
      mLocalizedName.WrappedDispose();

      base.Dispose();
    }

    #endregion // constructors
    #region static reflection

    //the type info is initialized late (and not in the constructor),
    // because during constructor execution the schema isn't fully set up yet.

    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(TraitValue));

    [TransientModelProperty]
    public override TypeInfo TypeInfo { get { return sTypeInfo; } }

    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

    #endregion // static reflection
    #region overrides

    /// <summary>
    /// The getter returns true whatever was set. The protected setter still passes values to the
    /// base property, which can change base state without changing reads here.
    /// </summary>
    [TransientModelProperty]
    public override bool UseStaticId
    {
      get
      {
        return true;
      }
      protected set
      {
        base.UseStaticId = value;
      }
    }

    /// <summary>
    /// These members return constants: empty strings for the ids and texts, Application mode, not
    /// mandatory, XmlExport, and 0 for grid width, grid height and preview index.
    /// </summary>
    public string NameLId
    {
      get { return string.Empty; }
    }

    public Elravo.ModelFramework.Localization.ElravoMultiLanguageText LocalizedName
    {
      get { return mLocalizedName; }
    }

    public string TechnicalName
    {
      get { return string.Empty; }
    }

    public TraitValue.LocalizationModes NameLocalizationMode
    {
      get { return TraitValue.LocalizationModes.Application; }
    }

    public string TooltipText
    {
      get { return string.Empty; }
    }

    public bool IsMandatory
    {
      get { return false; }
    }

    public ExportPolicies ExportPolicy
    {
      get { return ExportPolicies.XmlExport; }
    }

    public int GridWidth
    {
      get { return 0; }
    }

    public int GridHeight
    {
      get { return 0; }
    }

    public int PreviewIndex
    {
      get { return 0; }
    }

    #endregion // overrides
    #region properties

    /// <summary>
    /// Maps a key to a list of validator type infos. The attribute flags describe how custodians
    /// treat the dictionary and its values, and whole replacement passes MakeReference.
    /// </summary>
    [DictCustodianFlags(CustodianDictionaryFlag.MakeMaster | CustodianDictionaryFlag.MakeReferenceDictionary | CustodianDictionaryFlag.MakeReferenceValues)]
    public CustodianObservableDictionary<string, List<TypeInfo>> PropertyValidatorTypes
    {
      get { return mPropertyValidatorTypes; }
      set
      {
        Custodians.Instance.SettingValue
        (
          this,
          "PropertyValidatorTypes",
          mPropertyValidatorTypes,
          value,
          aVal => mPropertyValidatorTypes = aVal,
          CustodianPropertyFlag.MakeReference);
      }
    }
    /// <summary>
    /// ValidatorTypes
    /// 
    /// </summary>
    [ListCustodianFlags(CustodianListCollectionFlag.MakeMaster | CustodianListCollectionFlag.MakeReferenceList | CustodianListCollectionFlag.MakeReferenceElements)]
    [UniqueElementsList]
    public CustodianObservableList<Elravo.Tools.StaticUtils.TypeInfo> ValidatorTypes
    {
      // Seeded by the constructor. Replacing the list hands the old and new list plus a
      // field-assigning lambda to Custodians, using MakeReference like PropertyValidatorTypes.
      get { return mValidatorTypes; }
      set
      {
        Custodians.Instance.SettingValue
        (
          this,
          "ValidatorTypes",
          mValidatorTypes,
          value,
          aVal => mValidatorTypes = aVal,
          CustodianPropertyFlag.MakeReference);
      }
    }

    /// <summary>
    /// Static schemas shared by every subclass instance.
    /// </summary>
    [TransientModelProperty]
    public override IClassSchema ClassSchema { get { return sClassSchema; } }

    [TransientModelProperty]
    public IInterfaceSchema TraitValueInterfaceSchema { get { return sTraitValueInterfaceSchema; } }

    #endregion // properties
  }
}
