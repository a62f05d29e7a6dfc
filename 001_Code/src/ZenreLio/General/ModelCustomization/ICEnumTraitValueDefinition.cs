/*
 * Declares the contract for an enum trait's definition, tagged with interface id 61. It holds a
 * settable list of EnumTraitValueEntry objects and a settable int named NextInternalEntryIndex.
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
    [InterfaceId(61)]
    public interface ICEnumTraitValueDefinition : IContract
    {
        IInterfaceSchema EnumTraitValueDefinitionInterfaceSchema { get; }
        [PropertyId(1)]
        CustodianObservableModelList<EnumTraitValueEntry> Entries { get; set; }
        /// <summary>
        /// This is a plain settable int; the contract gives no rule for how it relates to the
        /// entries.
        /// </summary>
        [PropertyId(2)]
        int NextInternalEntryIndex { get; set; }
    }
}
