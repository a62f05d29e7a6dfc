/*
 * Converter for FlowFragment, Dialog and Entity. It moves each of them from version 1 to 2 by
 * renaming the stored AttachedAssets property to Attachments.
 */
namespace ZenreLio.General.VersionConverters
{
    using ZenreLio.Assets;
    using ZenreLio.Entities;
    using ZenreLio.Story;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.VersionConversion;
    using Elravo.Tools.StaticUtils;

    [VersionConverter(typeof(FlowFragment))]
    [VersionConverter(typeof(Dialog))]
    [VersionConverter(typeof(Entity))]
    public class IntroduceAttachmentsFix : DefaultVersionConverter
    {
        public IntroduceAttachmentsFix()
        {
            Instruction instruction = new Instruction("AttachedAssets", InstructionType.ChangeName);
            instruction.TargetPropertyName = "Attachments";
            Instructions.Add(instruction);
        }

        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            // The same 1 to 2 step applies to all three registered types, whatever type info is
            // passed in.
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
