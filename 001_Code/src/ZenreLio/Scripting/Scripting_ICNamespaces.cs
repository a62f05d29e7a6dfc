/*
 * Declares contract 118 holding the list of Namespace models as property 1, plus a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Scripting
{
    [InterfaceId(118)]
    public interface ICNamespaces : IContract
    {
        [PropertyId(1)]
        CustodianObservableModelList<Namespace> Namespaces { get; set; }

        IInterfaceSchema NamespacesInterfaceSchema { get; }
    }
}
