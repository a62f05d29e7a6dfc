/*
 * Declares contract 98 for a trait value. Its naming, localization, tooltip, mandatory flag,
 * export policy, grid size and preview index are all read-only. It also has two settable
 * collections of validator types.
 */
using Elravo.Tools.StaticUtils;
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Localization;

namespace ZenreLio.General.ModelCustomization
{
    [InterfaceId(98)]
    public interface ICTraitValue : IContract
    {
        /// <summary>
        /// Property ids here start at 2, and no member of this interface uses id 1.
        /// </summary>
        [PropertyId(2)]
        string NameLId { get; }

        [PropertyId(3)]
        ElravoMultiLanguageText LocalizedName { get; }

        [PropertyId(4)]
        string TechnicalName { get; }

        [PropertyId(5)]
        TraitValue.LocalizationModes NameLocalizationMode { get; }

        [PropertyId(6)]
        string TooltipText { get; }

        [PropertyId(7)]
        bool IsMandatory { get; }

        [PropertyId(8)]
        ExportPolicies ExportPolicy { get; }

        [PropertyId(9)]
        int GridWidth { get; }

        [PropertyId(10)]
        int GridHeight { get; }

        [PropertyId(11)]
        int PreviewIndex { get; }

        /// <summary>
        /// Maps a string key to its own list of TypeInfo entries, unlike ValidatorTypes, which is
        /// one flat list.
        /// </summary>
        [PropertyId(12)]
        CustodianObservableDictionary<string, List<TypeInfo>> PropertyValidatorTypes { get; set; }

        [PropertyId(13)]
        CustodianObservableList<TypeInfo> ValidatorTypes { get; set; }

        IInterfaceSchema TraitValueInterfaceSchema { get; }
    }
}
