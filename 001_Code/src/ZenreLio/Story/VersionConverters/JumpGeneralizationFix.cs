/*
 * Converts a Jump from version 1 to 2 in two parts: the default converter applies the instructions
 * built in the constructor, and the added custodian pass swaps the jump's Target for a generic
 * model dependency that keeps the same target model.
 */
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.VersionConversion;
using ZenreLio.Tools;
using ZalreZo.StaticUtils;

namespace ZenreLio.Story.VersionConverters
{
  [VersionConverter(typeof(Jump))]
  public class JumpGeneralizationFix : DefaultVersionConverter
  {
    public JumpGeneralizationFix()
    {
      // Stored Hub becomes Target, Repeatable is dropped and TargetPinIndex is set to 0.
      Instruction instruction = new Instruction("Hub", InstructionType.Rename) {TargetPropertyName = "Target"};
      Instructions.Add(instruction);

      instruction = new Instruction("Repeatable", InstructionType.Remove);
      Instructions.Add(instruction);

      instruction = new Instruction("TargetPinIndex", InstructionType.SetValue)
                      { Value = 0 };
      Instructions.Add(instruction);
    }

    public override int GetFromVersion(Elravo.Tools.StaticUtils.TypeInfo aTypeInfo)
    {
      return 1;
    }

    public override int GetToVersion(Elravo.Tools.StaticUtils.TypeInfo aTypeInfo)
    {
      return 2;
    }

    public override Elravo.Tools.StaticUtils.TypeInfo TargetType
    {
      get { return null; }
    }

    public override ConversionPasses PerformedPasses
    {
      // Adds the custodian pass to the base passes so CustodianConvert runs at all.
      get { return base.PerformedPasses | ConversionPasses.CustodianConvert; }
    }

    public override List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
    {
      Jump lJump = aModel as Jump;
      if(lJump != null && lJump.Target != null)
      {
        ModelDependency lCurrentModelDependency = lJump.Target;

        // The old target reference is read before Target is replaced, then set on the new
        // dependency.
        ModelReference<BaseModel> oldTarget = lJump.Target.CurrentModel;
        lJump.Target = ModelDependencyHelper.CreateGenericModelDependency(lJump);
        lJump.Target.CurrentModel = oldTarget;

        DebugUtils.DoGracefully(() => {
          ModelDependencyConstraint lConstraint;
          // Only a present, non-null display name constraint is copied, as a clone, before the old
          // dependency is disposed.
          if(lCurrentModelDependency.Constraints.TryGetValue("DisplayNameMultiLanguageText", out lConstraint) && lConstraint != null)
          {
            lJump.Target.Constraints["DisplayNameMultiLanguageText"] = (ModelDependencyConstraint)lConstraint.Clone();
          }

          WrappedDisposeMethods.WrappedDispose(lCurrentModelDependency);
        });
      }

      // The log entry is returned even when there was no jump target to convert.
      return new List<IConverterLogEntryAction>()
      {
        new ConverterLogEntryAction("Changed target model dependency's model type to DiagramItem;")
      };
    }
  }
}
