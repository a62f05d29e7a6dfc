/*
 * Declares model contract 152, which TypeLayout implements, holding a custodian-tracked list of
 * TypePropertyLayout models as property id 1; CTypePropertyLayouts.GetProperty indexes its schema
 * by that id.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(152)]
    public interface ICTypePropertyLayouts: Elravo.ModelFramework.Schema.IContract
    {
        [PropertyIdAttribute(1)]
        CustodianObservableModelList<TypePropertyLayout> TypePropertyLayouts {get; set;}
        
        IInterfaceSchema TypePropertyLayoutsInterfaceSchema {get;}
    }
}
