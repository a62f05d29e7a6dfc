/*
 * Declares contract 117 holding the list of Variable models as property 1, plus a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Scripting
{
    [InterfaceId(117)]
    public interface ICVariables : IContract
    {
        [PropertyId(1)]
        CustodianObservableModelList<Variable> Variables { get; set; }

        IInterfaceSchema VariablesInterfaceSchema { get; }
    }
}
