/*
 * Declares model contract 149, which adds no data properties and only exposes the schema object
 * describing the contract.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(149)]
    public interface ICRuleSetsFolder: Elravo.ModelFramework.Schema.IContract
    {
        IInterfaceSchema RuleSetsFolderInterfaceSchema {get;}
    }
}
