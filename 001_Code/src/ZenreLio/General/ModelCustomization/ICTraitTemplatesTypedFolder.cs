/*
 * Declares contract 63 for a typed trait template folder, holding a settable list of TypeInfo
 * entries as property 1, plus a read-only schema getter.
 */
using Elravo.Tools.StaticUtils;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.General.ModelCustomization
{
    [InterfaceId(63)]
    public interface ICTraitTemplatesTypedFolder : IContract
    {
        [PropertyId(1)]
        CustodianObservableList<TypeInfo> TraitTypes { get; set; }

        IInterfaceSchema TraitTemplatesTypedFolderInterfaceSchema { get; }
    }
}
