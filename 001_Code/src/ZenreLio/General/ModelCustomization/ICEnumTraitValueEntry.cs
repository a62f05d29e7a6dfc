/*
 * Declares the contract for one enum trait entry, tagged with interface id 47. It carries three
 * settable ints: InternalIndex, SortIndex and Value.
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
    [InterfaceId(47)]
    public interface ICEnumTraitValueEntry : IContract
    {
        IInterfaceSchema EnumTraitValueEntryInterfaceSchema { get; }
        [PropertyId(1)]
        int InternalIndex { get; set; }
        /// <summary>
        /// SortIndex is the key that EnumTraitSortMode.BySortIndex refers to when enum entries are
        /// ordered.
        /// </summary>
        [PropertyId(2)]
        int SortIndex { get; set; }
        [PropertyId(3)]
        int Value { get; set; }
    }
}
