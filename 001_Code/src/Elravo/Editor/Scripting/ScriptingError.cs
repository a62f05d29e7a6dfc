using System.ComponentModel;

namespace Elravo.Editor.Scripting
{
    /// <summary>
    /// This enum defines errors that can occur during parsing a scripting expression. 
    /// </summary>
    public enum ScriptingError
    {
        /// <summary>
        /// NoError is zero and thus the default value; moving it or inserting members before it
        /// changes what a default means.
        /// </summary>
        NoError,
        MissingVariable,
        UnknownNamespace,
        UnknownVariable,
        WrongType,
        MismatchBraces,
        IncompleteExpression,
        AssignmentInCondition,
        OperatorExpected,
        InvalidConditionExpression,
        TypeCannotBeUsedHere,
        NoInstruction,
        MissingMethod,
        BadAssignmentInInstruction,
        NoChainedAssignments
    }
}
