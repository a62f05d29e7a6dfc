/*
 * Resolves property schemas of the script trait value interface for a model. GetProperty casts the
 * model to ICScriptTraitValue and picks an entry from its interface schema's Properties list by
 * the numeric value of a Properties member. The constants carry the names of two of those
 * properties.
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
  #region CScriptTraitValue

  public class CScriptTraitValue
  {
    public const string PlaceholderValueProperty = "PlaceholderValue";
    public const string ScriptTypeProperty = "ScriptType";

    /// <summary>
    /// Yields null for models that do not implement ICScriptTraitValue and for entries that are not
    /// PropertySchema instances. Otherwise the member's number is the index, so ScriptType = 3
    /// selects Properties[3].
    /// </summary>
    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      ICScriptTraitValue lModel = aModel as ICScriptTraitValue;
      return lModel == null ? null : lModel.ScriptTraitValueInterfaceSchema.Properties[(int)aProperty] as PropertySchema;
    }
    #region enums

    /// <summary>
    /// Numbering starts at 1 and runs Value, PlaceholderValue, ScriptType. These numbers must match
    /// the positions in the interface schema's Properties list, because GetProperty uses them
    /// directly as indices.
    /// </summary>
    public enum Properties
    {
      Value = 1,
      PlaceholderValue = 2,
      ScriptType = 3,
    }
    #endregion // enums
  }

  #endregion // CScriptTraitValue
}
