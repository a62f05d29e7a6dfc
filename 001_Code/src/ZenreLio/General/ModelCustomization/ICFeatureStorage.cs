/*
 * Declares the feature storage contract, tagged with interface id 28. Its only data property is a
 * settable FeatureStorage.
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
    [InterfaceId(28)]
    public interface ICFeatureStorage : IContract
    {
        IInterfaceSchema FeatureStorageInterfaceSchema { get; }
        /// <summary>
        /// The property and its type share the name FeatureStorage.
        /// </summary>
        [PropertyId(1)]
        FeatureStorage FeatureStorage { get; set; }
    }
}
