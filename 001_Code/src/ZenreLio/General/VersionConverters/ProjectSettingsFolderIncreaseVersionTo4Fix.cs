/*
 * Declares a version 1 to 2 step for ProjectSettingsFolder that has no instructions of its own, so
 * it relies entirely on DefaultVersionConverter's behaviour, with a null TargetType.
 */
using Elravo.ModelFramework.VersionConversion;
using ZenreLio.General.ProjectSettings;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.VersionConverters
{
    [VersionConverter(typeof(ProjectSettingsFolder))]
    public class ProjectSettingsFolderIncreaseVersionTo4Fix: DefaultVersionConverter
    {
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override TypeInfo TargetType
        {
            get { return null; }
        }
    }
}
