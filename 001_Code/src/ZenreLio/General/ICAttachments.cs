/*
 * Declares the attachments contract, tagged with interface id 23. It has a schema getter and a
 * settable Attachments list of model dependencies.
 */
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.Building;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General
{
    [InterfaceId(23)]
    public interface ICAttachments : IContract
    {
        IInterfaceSchema AttachmentsInterfaceSchema { get; }
        /// <summary>
        /// Attachments has the same list type as ModelDependencies on the reference-strip
        /// collection contract.
        /// </summary>
        [PropertyId(1)]
        CustodianObservableModelDependencyList Attachments { get; set; }
    }
}
