/*
 * Declares the reference strip trait value contract, tagged with interface id 105. It has a
 * settable collection of model dependencies and a get-only maximum count.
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
    [InterfaceId(105)]
    public interface ICReferenceStripTraitValue : IContract
    {
        IInterfaceSchema ReferenceStripTraitValueInterfaceSchema { get; }
        [PropertyId(1)]
        ReferenceStripTraitValueModelDependencyCollection Value { get; set; }
        /// <summary>
        /// MaxReferenceCount has no setter here; this contract does not make Value's collection
        /// honour it.
        /// </summary>
        [PropertyId(2)]
        int MaxReferenceCount { get; }
    }
}
