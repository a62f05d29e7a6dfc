/*
 * Declares the feature base contract, tagged with interface id 25. It has a schema getter and a
 * settable Traits list that holds TraitOverride models.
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
    [InterfaceId(25)]
    public interface ICFeatureBase : IContract
    {
        IInterfaceSchema FeatureBaseInterfaceSchema { get; }
        /// <summary>
        /// The list's element type is TraitOverride, whose contract is ICTraitOverride (interface
        /// id 30).
        /// </summary>
        [PropertyId(1)]
        CustodianObservableModelList<TraitOverride> Traits { get; set; }
    }
}
