/*
 * Rewrites every language string of a DialogFragment's StageDirections text so that newlines
 * become spaces, while converting fragments from version 1 to 4. Only the custodian pass is
 * declared, so Convert and PostConvert are not part of this conversion and throw if called.
 */
using System.Collections.Generic;
using System.Linq;
using Elravo.Localization;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.VersionConversion;
using ZalreZo.StaticUtils;

namespace ZenreLio.Story.VersionConverters
{
  [VersionConverter(typeof(DialogFragment))]
  public class DialogFragmentStageDirectionRemoveNewLinesFix : IVersionConverter
  {
    public int GetFromVersion(Elravo.Tools.StaticUtils.TypeInfo aTypeInfo)
    {
      return 1;
    }
    public int GetToVersion(Elravo.Tools.StaticUtils.TypeInfo aTypeInfo)
    {
      return 4;
    }
    /// <summary>
    /// int.MaxValue places no limit on the save file version this converter accepts.
    /// </summary>
    public int MaxFromSaveFileVersion { get { return int.MaxValue; } }
    public Elravo.Tools.StaticUtils.TypeInfo TargetType { get { return null; } }
    public ConversionPasses PerformedPasses { get { return ConversionPasses.CustodianConvert; } }
    public ConverterContext.Contexts SerializationContexts { get { return ConverterContext.Contexts.Project; } }

    public bool IsPersistencyRelevant { get { return true; } }
    public bool ExactFosterlingTypeMatch { get { return true; } }
    public bool ReadOnly { get { return false; } }

    public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
    { throw new System.NotSupportedException(); }
    public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
    { throw new System.NotSupportedException(); }

    public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
    {
      DialogFragment lFragment = (DialogFragment)aModel;
      IMultiLanguageText lMlt = LocalizationHelper.Instance.GetMultiLanguageText(lFragment, "StageDirections");
      // A fragment without a StageDirections text needs no change and logs nothing.
      if(lMlt == null)
        return new List<IConverterLogEntryAction>();
      // The keys are copied to a list first so that entries can be reassigned while looping.
      foreach(int key in lMlt.Strings.Keys.ToList())
      {
        lMlt.Strings[key] = StringUtils.NormalizeNewLines(lMlt.Strings[key], " ", true);
      }
      // One log entry is returned whenever the text exists, even if no string held a newline.
      return new List<IConverterLogEntryAction>() { new RemoveNewLineFromStageDirectionPropertyAction("StageDirections") };
    }

    public void ClearCache() { }

    public class RemoveNewLineFromStageDirectionPropertyAction : PropertyConverterLogEntryActionBase
    {
      public RemoveNewLineFromStageDirectionPropertyAction(string aPropertyName)
        : base(aPropertyName)
      { }

      /// <summary>
      /// Appends the newline note to the base entry text.
      /// </summary>
      public override string ToString()
      {
        return base.ToString() + string.Format(" removed newlines;");
      }
    }
  }
}
