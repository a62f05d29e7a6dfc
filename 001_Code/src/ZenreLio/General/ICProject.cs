/*
 * Declares the project contract, tagged with interface id 32. It has a schema getter and a
 * settable TextRepositorySetup.
 */
using System.Windows;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.Building;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General
{
    [InterfaceId(32)]
    public interface ICProject : IContract
    {
        IInterfaceSchema ProjectInterfaceSchema { get; }
        /// <summary>
        /// The property type comes from Elravo.Localization and is written with its full name,
        /// because no using directive brings it in.
        /// </summary>
        [PropertyId(1)]
        Elravo.Localization.TextRepositorySetup TextRepositorySetup { get; set; }
    }
}
