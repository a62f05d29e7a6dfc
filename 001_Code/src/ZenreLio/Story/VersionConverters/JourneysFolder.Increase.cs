/*
 * Raises both JourneysUserFolder and JourneysFolder from version 1 to 2 through the default
 * converter; with no instructions, stored data passes through unchanged and only the version
 * number advances.
 */
using Elravo.ModelFramework.VersionConversion;
using ZenreLio.Journeys;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Story.VersionConverters
{
  [VersionConverter(typeof(JourneysUserFolder))]
  [VersionConverter(typeof(JourneysFolder))]
  public class JourneysFolderIncreaseVersionTo2Fix : DefaultVersionConverter
  {
    public override int GetFromVersion(TypeInfo aTypeInfo)
    {
      return 1;
    }
    public override int GetToVersion(TypeInfo aTypeInfo)
    {
      return 2;
    }
    public override TypeInfo TargetType { get { return null; } }
  }
}
