/*
 * Declares the contract for a reference strip trait's dependency collection, tagged with interface
 * id 46. It wraps one settable list of model dependencies.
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
    [InterfaceId(46)]
    public interface ICReferenceStripTraitValueModelDependencyCollection : IContract
    {
        IInterfaceSchema ReferenceStripTraitValueModelDependencyCollectionInterfaceSchema { get; }
        /// <summary>
        /// This is the same list type as Attachments on ICAttachments.
        /// </summary>
        [PropertyId(1)]
        CustodianObservableModelDependencyList ModelDependencies { get; set; }
    }
}
