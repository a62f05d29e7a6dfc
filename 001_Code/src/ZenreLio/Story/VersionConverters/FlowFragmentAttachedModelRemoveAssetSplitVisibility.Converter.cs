/*
 * Version converter for FlowFragmentAttachedModel data, from version 1 to version 2, built the
 * same way as the DialogAttachedModel converter. It declares a single property removal and relies
 * on DefaultVersionConverter to carry it out.
 */
using System.Windows;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.VersionConversion;
using Elravo.ModelFramework.VersionConversion.Util;

namespace ZenreLio.Story.VersionConverters
{
	/// <summary>
	/// Converts a <see cref="FlowFragmentAttachedModel" /> removes the AssetSplit visibility.
	/// </summary>
	[VersionConverterBackward ("0:ZenreLio:ZenreLio.Story::FlowFragmentAttachedModel")]
	public class FlowFragmentAttachedModelRemoveAssetSplitVisibility : DefaultVersionConverter
	{
		public FlowFragmentAttachedModelRemoveAssetSplitVisibility () : base()
		{
			// Queues one instruction that removes "IsAssetStripVisible"; it is added to the
			// inherited Instructions list when the converter is constructed.
			Instruction lInstruction = new Instruction ("IsAssetStripVisible",  DefaultVersionConverter.InstructionType.Remove_Property);
			Instructions.Add (lInstruction);
		}

		/// <inheritdoc />
		public override int GetFromVersion (Elravo.Tools.StaticUtils.TypeInfo aTypeInfo) { return 1; }

		/// <inheritdoc />
		public override int GetToVersion   (Elravo.Tools.StaticUtils.TypeInfo aTypeInfo) { return 2; }

		/// <inheritdoc />
		public override Elravo.Tools.StaticUtils.TypeInfo TargetType
		{
			// Returns null, so no target type comes from this property.
			get { return null; }
		}
	}
}
