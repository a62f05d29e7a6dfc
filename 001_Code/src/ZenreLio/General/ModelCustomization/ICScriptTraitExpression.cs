/*
 * Declares the script trait expression contract, tagged with interface id 124. Its only member
 * returns the interface schema.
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
    [InterfaceId(124)]
    public interface ICScriptTraitExpression : IContract
    {
        IInterfaceSchema ScriptTraitExpressionInterfaceSchema { get; }
    }
}
