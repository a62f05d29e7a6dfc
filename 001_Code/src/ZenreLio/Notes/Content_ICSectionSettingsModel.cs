/*
 * Declares contract 65 for a section settings model carrying a single integer Ordering value, plus
 * a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Notes
{
    [InterfaceId(65)]
    public interface ICSectionSettingsModel : IContract
    {
        [PropertyId(1)]
        int Ordering { get; set; }

        IInterfaceSchema SectionSettingsModelInterfaceSchema { get; }
    }
}
