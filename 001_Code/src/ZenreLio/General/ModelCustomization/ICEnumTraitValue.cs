/*
 * Declares the enum trait value contract, tagged with interface id 100. It exposes an int value, a
 * definition, a localization flag and an EnumTraitSortMode.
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
    [InterfaceId(100)]
    public interface ICEnumTraitValue : IContract
    {
        IInterfaceSchema EnumTraitValueInterfaceSchema { get; }
        [PropertyId(1)]
        int Value { get; }
        /// <summary>
        /// Definition is the only one of the four properties with a setter.
        /// </summary>
        [PropertyId(2)]
        EnumTraitValueDefinition Definition { get; set; }
        [PropertyId(3)]
        bool IsLocalized { get; }
        /// <summary>
        /// SortMode picks between sorting by SortIndex and sorting by display name.
        /// </summary>
        [PropertyId(4)]
        EnumTraitSortMode SortMode { get; }
    }
}
