/*
 * Declares model contract 154, which TypePropertyLayout implements: feature id, property id,
 * inclusion flag, a string-to-string settings dictionary and a surrogate property name under ids 1
 * to 5. CTypePropertyLayout.Properties mirrors these ids, and its unnumbered Settings member takes
 * 4 after IsIncluded.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(154)]
    public interface ICTypePropertyLayout: Elravo.ModelFramework.Schema.IContract
    {
        [PropertyIdAttribute(1)]
        ulong FeatureId {get; set;}
        
        [PropertyIdAttribute(2)]
        ulong PropertyId {get; set;}
        
        [PropertyIdAttribute(3)]
        bool IsIncluded {get; set;}
        
        [PropertyIdAttribute(4)]
        CustodianObservableDictionary<string, string> Settings {get; set;}
        
        [PropertyIdAttribute(5)]
        string SurrogatePropertyName {get; set;}
        
        IInterfaceSchema TypePropertyLayoutModelInterfaceSchema {get;}
    }
}
