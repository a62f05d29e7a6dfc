// Replacement of the maker's framework, written from this project's callers.
namespace Elravo.ModelFramework.Scripting
{
    /// <summary>A model holding a script expression.</summary>
    public interface IModelWithExpression
    {
        string Expression { get; set; }
    }

    /// <summary>A model addressed by name from scripts.</summary>
    public interface IModelWithScriptingName
    {
        string ScriptingName { get; set; }
    }

    public enum ScriptExpressionTypes
    {
        Text
    }
}
