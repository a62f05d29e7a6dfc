/*
 * Declares the boolean trait value contract, tagged with interface id 99. Its two bool properties,
 * Value and DisplayAsCombobox, are both get-only.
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
    [InterfaceId(99)]
    public interface ICBooleanTraitValue : IContract
    {
        IInterfaceSchema BooleanTraitValueInterfaceSchema { get; }
        [PropertyId(1)]
        bool Value { get; }
        /// <summary>
        /// DisplayAsCombobox is property 2; like Value, this contract gives it no setter.
        /// </summary>
        [PropertyId(2)]
        bool DisplayAsCombobox { get; }
    }
}
