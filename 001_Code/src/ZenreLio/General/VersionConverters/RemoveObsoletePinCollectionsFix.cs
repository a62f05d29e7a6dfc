/*
 * Converter for seven diagram item types that drops the InputPins and OutputPins properties from
 * stored data. Each type advances exactly one version from its own starting number.
 */
namespace ZenreLio.General.VersionConverters
{
	using ZenreLio.Entities;
	using ZenreLio.Story;
	using ZenreLio.Worlds;
	using Elravo.ModelFramework.VersionConversion;
	using Elravo.Tools.StaticUtils;

	/// <summary>
	/// Removed input/output pins collections from classes deriving from DiagramItem
	/// </summary>
	[VersionConverter(typeof(Comment))]
	[VersionConverter(typeof(Location))]
	[VersionConverter(typeof(Path))]
	[VersionConverter(typeof(Zone))]
	[VersionConverter(typeof(Spot))]
	[VersionConverter(typeof(Entity))]
	[VersionConverter(typeof(Link))]
	public class RemoveObsoletePinCollectionsFix : DefaultVersionConverter
	{
		public RemoveObsoletePinCollectionsFix()
		{
			// One local variable is reused for both instructions. Each Add stores a separate
			// instance, so reassigning the variable leaves the first instruction unchanged.
			Instruction removeInput = new Instruction("InputPins", InstructionType.RemoveObsolete);
			Instructions.Add(removeInput);

			removeInput = new Instruction("OutputPins", InstructionType.RemoveObsolete);
			Instructions.Add(removeInput);
		}

		/// <summary>
		/// Any type without a branch here throws ArgumentException, so a type added to the
		/// attributes needs its own branch. For example, Entity starts at 3 and GetToVersion gives
		/// 4.
		/// </summary>
		public override int GetFromVersion(TypeInfo aTypeInfo)
		{
			if (aTypeInfo.DotNetType == typeof(Comment))
			{
				return 1;
			}
			if (aTypeInfo.DotNetType == typeof(Link))
			{
				return 1;
			}
			if (aTypeInfo.DotNetType == typeof(Location))
			{
				return 5;
			}
			if (aTypeInfo.DotNetType == typeof(Path))
			{
				return 2;
			}
			if (aTypeInfo.DotNetType == typeof(Zone))
			{
				return 2;
			}
			if (aTypeInfo.DotNetType == typeof(Spot))
			{
				return 2;
			}
			if (aTypeInfo.DotNetType == typeof(Entity))
			{
				return 3;
			}
			throw new System.ArgumentException();
		}

		public override int GetToVersion(TypeInfo aTypeInfo)
		{
			return GetFromVersion(aTypeInfo) + 1;
		}

		public override TypeInfo TargetType
		{
			get { return null; }
		}
	}
}
