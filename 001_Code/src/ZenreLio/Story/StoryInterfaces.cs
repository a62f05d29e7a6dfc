/*
 * Empty interfaces for the story models, each extending its IC-prefixed contract; conditions and
 * outcomes also carry an expression through IModelWithExpression.
 */
using Elravo.ModelFramework.Scripting;

namespace ZenreLio.Story
{
    public interface IDialog : ICDialog { }
    public interface IDialogFragment : ICDialogFragment { }
    public interface IFlowFragment : ICFlowFragment { }
    public interface IHub : ICHub { }
    public interface IJump : ICJump { }
    public interface ICondition : ICCondition, IModelWithExpression { }
    public interface IOutcome : ICOutcome, IModelWithExpression { }
    public interface IProjectSettingsFlow : ICProjectSettingsFlow { }
}
