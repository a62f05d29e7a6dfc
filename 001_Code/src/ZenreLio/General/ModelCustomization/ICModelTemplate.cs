/*
 * Declares the model template contract, tagged with interface id 29. It holds the model's
 * TypeInfo, a list of FeatureOverride models and raw icon bytes.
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
    [InterfaceId(29)]
    public interface ICModelTemplate : IContract
    {
        IInterfaceSchema ModelTemplateInterfaceSchema { get; }
        [PropertyId(1)]
        TypeInfo ModelType { get; set; }
        [PropertyId(2)]
        CustodianObservableModelList<FeatureOverride> Features { get; set; }
        /// <summary>
        /// IconData is a plain byte array; the contract says nothing about its image format.
        /// </summary>
        [PropertyId(3)]
        byte[] IconData { get; set; }
    }
}
