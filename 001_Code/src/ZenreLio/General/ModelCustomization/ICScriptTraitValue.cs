/*
 * Declares the script trait value contract, tagged with interface id 123. It holds a settable
 * ScriptTraitExpression, plus a get-only placeholder and a get-only script expression type.
 */
using System.Windows;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.Building;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.ModelCustomization
{
    [InterfaceId(123)]
    public interface ICScriptTraitValue : IContract
    {
        IInterfaceSchema ScriptTraitValueInterfaceSchema { get; }
        /// <summary>
        /// Value is the only settable member, and its type's contract is ICScriptTraitExpression.
        /// </summary>
        [PropertyId(1)]
        ScriptTraitExpression Value { get; set; }
        [PropertyId(2)]
        string PlaceholderValue { get; }
        [PropertyId(3)]
        Elravo.ModelFramework.Scripting.ScriptExpressionTypes ScriptType { get; }
    }
}
