/*
 * Declares the trait override contract, tagged with interface id 30. It records a layer, a
 * reference to the TraitBase being overridden, and a string-keyed dictionary of
 * TraitOverrideMetaData.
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
    [InterfaceId(30)]
    public interface ICTraitOverride : IContract
    {
        IInterfaceSchema TraitOverrideInterfaceSchema { get; }
        [PropertyId(1)]
        TraitOverride.TraitLayers TraitLayer { get; set; }
        [PropertyId(2)]
        ModelReference<TraitBase> BaseTrait { get; set; }
        /// <summary>
        /// The dictionary is keyed by string; each TraitOverrideMetaData also carries its own
        /// PropertyName string.
        /// </summary>
        [PropertyId(3)]
        CustodianObservableModelDictionary<string, TraitOverrideMetaData> MetaDatas { get; set; }
    }
}
