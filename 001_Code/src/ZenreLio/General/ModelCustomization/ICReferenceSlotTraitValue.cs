/*
 * Declares the reference slot trait value contract, tagged with interface id 104. It has a single
 * settable ModelDependency value.
 */
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.Building;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.ModelCustomization
{
    [InterfaceId(104)]
    public interface ICReferenceSlotTraitValue : IContract
    {
        IInterfaceSchema ReferenceSlotTraitValueInterfaceSchema { get; }
        /// <summary>
        /// The slot holds one ModelDependency; the strip trait holds a collection instead.
        /// </summary>
        [PropertyId(1)]
        ModelDependency Value { get; set; }
    }
}
