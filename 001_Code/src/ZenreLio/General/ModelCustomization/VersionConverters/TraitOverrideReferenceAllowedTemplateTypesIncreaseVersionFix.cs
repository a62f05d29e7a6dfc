using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.ModelCustomization.VersionConverters
{
    /// <summary>
    /// Dummy, to increase the version of trait override, so that it may be skipped inthe upcoming VersionConverter
    /// </summary>
    [VersionConverter(typeof(TraitOverride))]
    public class TraitOverrideReferenceAllowedTemplateTypesIncreaseVersionFix : DefaultVersionConverter
    {
        /// <summary>
        /// Only raises the version from 2 to 3 and keeps the default conversion. A null target type
        /// means the type is not changed.
        /// </summary>
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 3;
        }

        public override TypeInfo TargetType
        {
            get { return null; }
        }
    }
}
