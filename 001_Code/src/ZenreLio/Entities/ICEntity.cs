/*
 * Declares the entity contract, tagged with interface id 21. Its only member returns the entity
 * interface schema.
 */
using System.Windows;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.Building;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Entities
{
    [InterfaceId(21)]
    public interface ICEntity : IContract
    {
        IInterfaceSchema EntityInterfaceSchema { get; }
    }
}
