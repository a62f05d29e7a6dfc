/*
 * Converts Pin models from version 2 to version 3 by handing each pin's DisplayName text to
 * ScriptingManager as its stored script. The constructor registers an "Expression" instruction of
 * custodian type. The range is fixed at 2 to 3 with no target type, and Custodian is added to the
 * passes the base class reports. CustodianConvert does the move and returns one log entry.
 */
using Elravo.Editor.Scripting;
using Elravo.ModelFramework;
using Elravo.ModelFramework.VersionConversion;
using ZenreLio.Scripting;
using ZalreZo.StaticUtils;
using System.Collections.Generic;

namespace Elravo.ModelFramework.VersionConverters
{
    [VersionConverter(typeof(Pin))]
    public class Pin_V2_V3 : DefaultVersionConverter
    {
        public Pin_V2_V3()
        {
            Instructions.Add(new DefaultVersionConverter.Instruction("Expression", InstructionType.Custodian));
        }

        public override int GetFromVersion(Elravo.Tools.StaticUtils.TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override int GetToVersion(Elravo.Tools.StaticUtils.TypeInfo aTypeInfo)
        {
            return 3;
        }

        public override Elravo.Tools.StaticUtils.TypeInfo TargetType { get { return (Elravo.Tools.StaticUtils.TypeInfo)null; } }

        public override ConversionPasses PerformedPasses
        {
            get { return base.PerformedPasses | ConversionPasses.Custodian; }
        }

        public override List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            // cast to right model
            Pin lPin = aModel as Pin;

            // custodian
            if (lPin != null)
            {
                // DisplayName is cleared only when DoGracefully returns true, so otherwise the
                // text stays on the pin. The log entry below is returned either way, even when
                // aModel is not a Pin.
                if (DebugUtils.DoGracefully(() =>
                {
                    ScriptingManager.Instance.StoreScript(lPin, lPin.DisplayName);
                }))
                {
                    lPin.DisplayName = string.Empty;
                }
            }

            // return conversion action logging
            return new List<IConverterLogEntryAction>
            {
                new ConverterLogEntryAction("Changed target model Expression to old DisplayName;"),
            };
        }
    }
}
