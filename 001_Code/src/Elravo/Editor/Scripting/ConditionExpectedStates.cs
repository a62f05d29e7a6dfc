using System.ComponentModel;

namespace Elravo.Editor.Scripting
{
    /// <summary>
    /// This enum describes the states of a ConditionEvaluationStateMachine.
    /// Every state handles a special context in the syntax.
    /// </summary>
    public enum ConditionExpectedStates
    {   
        /// <summary>
        /// Values are implicit and follow declaration order, so inserting a member renumbers every
        /// later one; UnaryOperator is the default.
        /// </summary>
        UnaryOperator,    
        Namespace,      
        NamespaceAccessor,
        Variable,      
        Method,      
        MethodBracket, 
        BracketOpen,   
        BracketClosed, 
        EqualityOperator,
        Constant,
        MethodArguments,
        LogicalOperator,
        StatementEnd,
        Comment
    }
}
