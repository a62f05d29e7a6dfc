/*
 * Declares contract 120 for the global variables folder; it has no numbered properties, only a
 * schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Scripting
{
    [InterfaceId(120)]
    public interface ICGlobalVariablesFolder : IContract
    {
        IInterfaceSchema GlobalVariablesFolderInterfaceSchema { get; }
    }
}
