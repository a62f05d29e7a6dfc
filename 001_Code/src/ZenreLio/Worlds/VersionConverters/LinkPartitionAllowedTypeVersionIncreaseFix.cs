/*
 * Declares version converters for world folders and spots. WorldsUserFolder and WorldsFolder go
 * from version 2 to 3 using only the default conversion. SpotPositionFix takes spots from version
 * 1 to 2 and merges separate X and Y values into a single Position point.
 */
using System.Collections.Generic;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Worlds.VersionConverters
{
    [VersionConverter(typeof(WorldsUserFolder))]
    [VersionConverter(typeof(WorldsFolder))]
    public class LinkPartitionAllowedTypeVersionIncreaseFix : DefaultVersionConverter
    {
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 3;
        }

        public override TypeInfo TargetType => null;
    }

    [VersionConverter(typeof(Spot))]
    public class SpotPositionFix : DefaultVersionConverter
    {
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override TypeInfo TargetType => null;

        /// <summary>
        /// Runs the default migration first, then builds Position from the old values. The casts
        /// need X and Y to be present and boxed as doubles. For example, X = 12.5 and Y = 40 give
        /// Position (12.5, 40).
        /// </summary>
        public override List<IConverterLogEntryAction> Convert(ModelFramework.BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            // first do the default migration
            var result = base.Convert(aModel, aFromPropertyContainer, aToPropertyContainer);

            //  get props
            var x = (double)aFromPropertyContainer.Properties["X"].Value;
            var y = (double)aFromPropertyContainer.Properties["Y"].Value;

            // write new props
            ToPropertyContainer.Properties["Position"] = new PropertyWrapper() { Name = "Position", Value = new System.Windows.Point(x, y) };

            return result;
        }
    }
}
