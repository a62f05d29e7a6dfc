/*
 * Accepts only TraitManagerWrappingOrder contexts and passes them to the base stack; every other
 * context is refused with false.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.MacroOrder;
using Elravo.ModelFramework.Custodian;
using ZalreZo.StaticUtils;


namespace ZenreLio.General.ModelCustomization.Tools
{
	public class EditModeSideStack : MacroOrderSideStack
	{
        public override bool PushContext(IMacroOrderContext aContext)
        {
            if (aContext is TraitManagerWrappingOrder)
            {
                return base.PushContext(aContext);
            }
            else if (Custodians.Instance.GlobalMode == CustodianModes.Normal)
            {
                // In Normal global mode, NullMacroOrderContext and TextEditSideStack are refused
                // without a report; in other modes any non-wrapping context falls through to the
                // final false.
                if (aContext is NullMacroOrderContext || aContext is TextEditSideStack)
                {
                    //No need to store these!
                    return false;
                }

                // Reports the disallowed type, printing <null> for a null context; the method
                // still returns false afterwards.
                DebugUtils.Fail(
                    "Trying to push macro order context of disallowed type {0} onto edit mode side stack! Inform MaRo!",
                    aContext == null ? "<null>" : aContext.GetType().ToString());
            }
            return false;
        }
	}
}
