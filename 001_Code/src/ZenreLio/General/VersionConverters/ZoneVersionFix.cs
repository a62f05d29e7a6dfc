/*
 * Converter for Zone and Path that declares a step from version 1 to 2 and adds no instructions of
 * its own.
 */
namespace ZenreLio.General.VersionConverters
{
    using ZenreLio.Worlds;
    using Elravo.ModelFramework.VersionConversion;
    using Elravo.Tools.StaticUtils;

    [VersionConverter(typeof(Zone))]
    [VersionConverter(typeof(Path))]
    public class ZoneVersionFix : DefaultVersionConverter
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
