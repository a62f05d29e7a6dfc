/*
 * Declares the contract for a typed folder of model templates, tagged with interface id 64. Its
 * only data property is a settable ModelType.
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
    [InterfaceId(64)]
    public interface ICModelTemplatesTypedFolder : IContract
    {
        IInterfaceSchema ModelTemplatesTypedFolderInterfaceSchema { get; }
        /// <summary>
        /// This has the same TypeInfo type as ModelType on ICModelTemplate.
        /// </summary>
        [PropertyId(1)]
        TypeInfo ModelType { get; set; }
    }
}
