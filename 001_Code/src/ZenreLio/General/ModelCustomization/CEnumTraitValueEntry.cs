/*
 * Looks up the property schema of an enum trait value entry on any model. GetProperty casts the
 * model to ICEnumTraitValueEntry and indexes that interface schema's Properties list by the
 * numeric value of a Properties member. The string constants hold the property names that match
 * the enum members.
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
using Elravo.ModelFramework.Diagnostics;
using Elravo.ModelFramework.ViewModels;
using Elravo.ModelFramework.Enums.Binaries;
using Elravo.ModelFramework.Scripting;
using Elravo.Editor.Scripting;
using ZenreLio.General.ModelCustomization.Tools;

namespace ZenreLio.General.ModelCustomization
{
  #region CEnumTraitValueEntry

  public class CEnumTraitValueEntry
  {
    public const string InternalIndexProperty = "InternalIndex";
    public const string SortIndexProperty = "SortIndex";
    public const string ValueProperty = "Value";

    /// <summary>
    /// Returns null when the model does not implement ICEnumTraitValueEntry, or when the indexed
    /// entry is not a PropertySchema, because the cast uses as. The index is not checked against
    /// the list length, so the list must hold at least as many entries as the enum's highest value.
    /// </summary>
    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      ICEnumTraitValueEntry lModel = aModel as ICEnumTraitValueEntry;
      return lModel == null ? null : lModel.EnumTraitValueEntryInterfaceSchema.Properties[(int)aProperty] as PropertySchema;
    }
    #region enums

    /// <summary>
    /// Each value is the list index that GetProperty reads. For example, SortIndex = 2 selects
    /// Properties[2], so renumbering a member changes which schema comes back.
    /// </summary>
    public enum Properties
    {
      InternalIndex = 1,
      SortIndex = 2,
      Value = 3,
    }
    #endregion // enums
  }

  #endregion // CEnumTraitValueEntry
}
