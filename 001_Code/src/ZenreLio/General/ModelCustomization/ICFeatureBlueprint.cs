/*
 * Declares the feature blueprint contract, tagged with interface id 26. It has a feature type and
 * two dictionaries keyed by model references.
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
    [InterfaceId(26)]
    public interface ICFeatureBlueprint : IContract
    {
        IInterfaceSchema FeatureBlueprintInterfaceSchema { get; }
        [PropertyId(1)]
        FeatureBlueprint.FeatureTypes FeatureType { get; set; }
        /// <summary>
        /// This dictionary maps each referenced TraitOverride to a System.Windows.Point.
        /// </summary>
        [PropertyId(2)]
        CustodianObservableDictionary<ModelReference<TraitOverride>, System.Windows.Point> TraitPositions { get; set; }
        /// <summary>
        /// This dictionary has the same key and value types as StoryFolder.ChildrenInfos:
        /// BusinessModel references mapped to ChildInfo.
        /// </summary>
        [PropertyId(3)]
        CustodianObservableDictionary<ModelReference<Elravo.ModelFramework.BusinessModel>, ChildInfo> ChildrenInfos { get; set; }
    }
}
