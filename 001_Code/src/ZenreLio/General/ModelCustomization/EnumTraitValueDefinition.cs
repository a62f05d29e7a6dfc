/*
 * Defines a business model that owns a list of EnumTraitValueEntry models and an integer counter
 * for the next internal entry index. Both property setters pass the old value, the new value and a
 * field-writing lambda to Custodians.Instance.SettingValue, so the backing fields are assigned
 * only inside that call. The constructor creates the entry list and binds it to this model under
 * the Entries name, and Dispose tears it down before base disposal. Schema and type info live in
 * static fields shared by every instance.
 */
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
  [ClassId(29)]
  public class EnumTraitValueDefinition : BusinessModel, IEnumTraitValueDefinition
  {
    #region fields

    public const string EntriesProperty = "Entries";

    public const string NextInternalEntryIndexProperty = "NextInternalEntryIndex";


    /// <summary>
    /// Created once in the constructor, so Entries is not null on a new instance unless the setter
    /// later stores null.
    /// </summary>
    private CustodianObservableModelList<EnumTraitValueEntry> mEntries;

    /// <summary>
    /// Starts at 0, the int default, and nothing in this class increments it.
    /// </summary>
    private int mNextInternalEntryIndex;

    /// <summary>
    /// Both static schema fields start as null; ClassSchema and
    /// EnumTraitValueDefinitionInterfaceSchema return whatever is stored in them.
    /// </summary>
    private static IClassSchema sClassSchema = null;

    private static IInterfaceSchema sEnumTraitValueDefinitionInterfaceSchema = null;


    #endregion // fields
    #region constructors

    public EnumTraitValueDefinition() : base()
    {
      // Passing this and EntriesProperty ties the list to its owning model and its property name.
      mEntries = new CustodianObservableModelList<EnumTraitValueEntry>(this, EntriesProperty);
    }

    #endregion // constructors
    #region properties

    public CustodianObservableModelList<EnumTraitValueEntry> Entries
    {
      get { return mEntries; }
      // The lambda is the only place the field gets its new value; the setter body never assigns
      // mEntries itself.
      set
      {
        Custodians.Instance.SettingValue
        (
          this,
          EntriesProperty,
          mEntries,
          value,
          aVal => mEntries = aVal,
          CustodianPropertyFlag.MakeReference);
      }
    }
    public int NextInternalEntryIndex
    {
      get { return mNextInternalEntryIndex; }
      set
      {
        Custodians.Instance.SettingValue
        (
          this,
          NextInternalEntryIndexProperty,
          mNextInternalEntryIndex,
          value,
          aVal => mNextInternalEntryIndex = aVal,
          CustodianPropertyFlag.MakeReference);
      }
    }

    public override void Dispose()
    {
      // The entries are cleared and disposed first, while this model is still intact, and then
      // base disposal runs. This call relies on mEntries being non-null.
      mEntries.ClearAndDispose();

      base.Dispose();
    }

    [TransientModelProperty]
    public override IClassSchema ClassSchema { get { return sClassSchema; } }

    [TransientModelProperty]
    public IInterfaceSchema EnumTraitValueDefinitionInterfaceSchema { get { return sEnumTraitValueDefinitionInterfaceSchema; } }

    #endregion // properties
    #region static reflection

    //the type info is initialized late (and not in the constructor),
    // because during constructor execution the schema isn't fully set up yet.

    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(EnumTraitValueDefinition));

    [TransientModelProperty]
    public override TypeInfo TypeInfo { get { return sTypeInfo; } }

    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

    #endregion // static reflection
  }
}
