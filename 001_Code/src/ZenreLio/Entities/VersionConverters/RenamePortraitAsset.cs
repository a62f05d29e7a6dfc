/*
 * Registered for Entity, this converter moves an Entity from version 5 to 6. It renames the stored
 * PortraitAsset property to PreviewImageAsset and adds a PreviewImageViewBox property set to an
 * all-zero Rect.
 */
namespace ZenreLio.Entities.VersionConverters
{
	using System.Windows;
	using Elravo.ModelFramework;
	using Elravo.ModelFramework.VersionConversion;
	using Elravo.ModelFramework.Serialization;
	using Elravo.Tools.StaticUtils;

	[VersionConverter(typeof(Entity))]
	public class RenamePortraitAsset : DefaultVersionConverter
	{
		public RenamePortraitAsset()
		{
			Instructions.Add(new Instruction("PortraitAsset", InstructionType.ChangeName) { TargetPropertyName = "PreviewImageAsset" });
			Instructions.Add(new Instruction("PreviewImageViewBox", InstructionType.Add)
			{
				Value = new Rect(0, 0, 0, 0)
			});
		}

		public override int GetFromVersion(TypeInfo aTypeInfo)
		{
			return 5;
		}

		public override int GetToVersion(TypeInfo aTypeInfo)
		{
			// The to-version is derived from the from-version, so this step is always 5 to 6.
			return GetFromVersion(aTypeInfo) + 1;
		}

		public override TypeInfo TargetType
		{
			get { return null; }
		}
	}
}
