/*
 * Moves a DialogFragment from version 3 to 4 through the default converter with no instructions,
 * so stored data is kept and only the version rises.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Story.VersionConverters
{
  [VersionConverter(typeof(DialogFragment))]
  public class DialogFragmentStageDirectionRemoveNewLinesIncreaseVersionFix : DefaultVersionConverter
  {
    public override int GetFromVersion(TypeInfo aTypeInfo)
    {
      return 3;
    }
    public override int GetToVersion(TypeInfo aTypeInfo)
    {
      return 4;
    }
    public override TypeInfo TargetType { get { return null; } }
  }
}
