/*
 * Declares the feature storage model contract, tagged with interface id 51. It links to an origin
 * ModelTemplate, keeps a string copy of that template's technical name, and stores value overrides
 * per trait.
 */
using System;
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
    [InterfaceId(51)]
    public interface ICFeatureStorageModel : IContract
    {
        IInterfaceSchema FeatureStorageModelInterfaceSchema { get; }
        [PropertyId(1)]
        ModelReference<ModelTemplate> OriginTemplate { get; set; }
        [PropertyId(2)]
        string CachedOriginTemplateTechnicalName { get; set; }
        /// <summary>
        /// The values are typed Object, so readers must cast each one to the type its trait
        /// expects.
        /// </summary>
        [PropertyId(3)]
        CustodianObservableDictionary<ModelReference<TraitOverride>, Object> ValueOverrides { get; set; }
    }
}
