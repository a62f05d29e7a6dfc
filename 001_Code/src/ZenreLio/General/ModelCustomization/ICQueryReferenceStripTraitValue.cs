/*
 * Declares the query reference strip trait value contract, tagged with interface id 110. It
 * exposes a single get-only string Value.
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
    [InterfaceId(110)]
    public interface ICQueryReferenceStripTraitValue : IContract
    {
        IInterfaceSchema QueryReferenceStripTraitValueInterfaceSchema { get; }
        [PropertyId(1)]
        string Value { get; }
    }
}
