/*
 * Converts a Hub from version 1 to 2 by removing its stored Mode property; the constructor adds
 * the Remove instruction so the default converter applies it during conversion.
 */
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Story.VersionConverters
{
  [VersionConverter(typeof(Hub))]
  public class HubRemoveModeFix : DefaultVersionConverter
  {
    public HubRemoveModeFix()
    {
      Instruction instruction = new Instruction("Mode", InstructionType.Remove);
      Instructions.Add(instruction);
    }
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
