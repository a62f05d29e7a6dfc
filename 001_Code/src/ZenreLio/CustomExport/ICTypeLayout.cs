/*
 * Declares model contract 153, which TypeLayout implements: target type, template id and checked
 * flag under property ids 1 to 3, the same numbers CTypeLayout.Properties uses to index this
 * contract's schema.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [InterfaceIdAttribute(153)]
    public interface ICTypeLayout: Elravo.ModelFramework.Schema.IContract
    {
        [PropertyIdAttribute(1)]
        TypeInfo TargetType {get; set;}
        [PropertyIdAttribute(2)]
        ulong TemplateId { get; set; }
        [PropertyIdAttribute(3)]
        bool IsChecked { get; set; }

        IInterfaceSchema TypeLayoutModelInterfaceSchema {get;}
    }
}
