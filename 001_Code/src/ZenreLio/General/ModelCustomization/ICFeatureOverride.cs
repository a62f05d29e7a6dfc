/*
 * Declares the feature override contract, tagged with interface id 27. It pairs a
 * FeatureOverride.FeatureLayers value with a reference to the FeatureBase it overrides.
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
    [InterfaceId(27)]
    public interface ICFeatureOverride : IContract
    {
        IInterfaceSchema FeatureOverrideInterfaceSchema { get; }
        [PropertyId(1)]
        FeatureOverride.FeatureLayers FeatureLayer { get; set; }
        /// <summary>
        /// The override holds its base feature as a ModelReference, not as a direct FeatureBase
        /// instance.
        /// </summary>
        [PropertyId(2)]
        ModelReference<FeatureBase> BaseFeature { get; set; }
    }
}
