/*
 * Declares model contract 150 for a model whose property id 1 is a custodian-tracked dictionary
 * from ulong keys to byte values, plus the contract's schema.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(150)]
    public interface ICTypeSelection: Elravo.ModelFramework.Schema.IContract
    {
        [PropertyIdAttribute(1)]
        CustodianObservableDictionary<ulong, byte> TypeSelection {get; set;}
        
        IInterfaceSchema TypeSelectionInterfaceSchema {get;}
    }
}
