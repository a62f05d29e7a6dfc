/*
 * Converter for the same six model types. It adds a PreviewImageAsset property with no value set
 * and a PreviewImageViewBox property set to an all-zero Rect. Each type moves up one version,
 * ending at the number GetToVersionEx gives, which PreviewImageAssetFix also uses.
 */
using System;
using System.Windows;
using ZenreLio.Assets;
using ZenreLio.Story;
using ZenreLio.Worlds;
using Elravo.ModelFramework;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.VersionConverters
{
    [VersionConverter(typeof(FlowFragment))]
    [VersionConverter(typeof(Dialog))]
    [VersionConverter(typeof(Location))]
    [VersionConverter(typeof(Zone))]
    [VersionConverter(typeof(Path))]
    [VersionConverter(typeof(Spot))]
    public class PreviewImageAssetIncreaseVersionFix : DefaultVersionConverter
    {
        public PreviewImageAssetIncreaseVersionFix()
        {
            Instructions.Add(new Instruction("PreviewImageAsset", InstructionType.Add));
            Instructions.Add(new Instruction("PreviewImageViewBox", InstructionType.Add)
            {
                Value = new Rect(0, 0, 0, 0)
            });
        }

        /// <summary>
        /// For example, Zone yields 4, so its step here is 3 to 4. Any type not listed throws
        /// ArgumentException.
        /// </summary>
        public static int GetToVersionEx(TypeInfo aTypeInfo)
        {
            if (aTypeInfo.DotNetType == typeof (FlowFragment)) return 5;
            if (aTypeInfo.DotNetType == typeof (Dialog)) return 5;
            if (aTypeInfo.DotNetType == typeof (Location)) return 8;
            if (aTypeInfo.DotNetType == typeof (Zone)) return 4;
            if (aTypeInfo.DotNetType == typeof (Path)) return 4;
            if (aTypeInfo.DotNetType == typeof (Spot)) return 4;
            if (aTypeInfo.DotNetType == typeof (Asset)) return 3;
            throw new ArgumentException();
        }

        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            // Derived from the to-version, so editing GetToVersionEx moves both ends together; for
            // Location this gives 7 to 8.
            return GetToVersion(aTypeInfo) - 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return GetToVersionEx(aTypeInfo);
        }

        public override TypeInfo TargetType
        {
            get { return null; }
        }
    }
}
