/*
 * Upgrades ProjectSettingsFlow models from version 1 to 2 in the custodian pass by setting
 * BuiltInScriptSupport to false. The constructor registers a custodian instruction for that
 * property carrying the value false. PerformedPasses adds the Custodian flag to the base passes.
 * CustodianConvert assigns false directly on the model and returns a single log entry.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;

namespace ZenreLio.Story.VersionConverters
{
    [VersionConverter(typeof(ProjectSettingsFlow))]
    public class ProjectSettingsFlow_V1_V2 : DefaultVersionConverter
    {
        public ProjectSettingsFlow_V1_V2()
        {
            // The instruction's value matches the false that CustodianConvert writes on the model.
            Instructions.Add(new DefaultVersionConverter.Instruction("BuiltInScriptSupport", InstructionType.Custodian)
            {
                Value = false
            });
        }

        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override ConversionPasses PerformedPasses
        {
            get { return base.PerformedPasses | ConversionPasses.Custodian; }
        }

        public override System.Collections.Generic.List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            // cast to right model
            ProjectSettingsFlow lSettings = aModel as ProjectSettingsFlow;

            // this just sets it to false for now
            if (lSettings != null)
            {
                // The assignment runs through DoGracefully. Models that are not a
                // ProjectSettingsFlow skip it but still get the log entry.
                DebugUtils.DoGracefully(() => lSettings.BuiltInScriptSupport = false);
            }

            // return conversion action logging
            return new System.Collections.Generic.List<IConverterLogEntryAction>
            {
                new ConverterLogEntryAction("Disabled built in script support for existing converted project;"),
            };
        }
        /// <summary>
        /// No target type is given, because the conversion changes the ProjectSettingsFlow instance
        /// itself.
        /// </summary>
        public override TypeInfo TargetType { get { return (TypeInfo)null; } }
    }
}
