/*
 * Declares contract 133 for link style settings: a link style kind and a size typed as
 * LocationMarkerSizes, plus a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Worlds
{
    [InterfaceId(133)]
    public interface ICLinkStyleSettings : IContract
    {
        [PropertyId(1)]
        LinkStyleKinds LinkStyleKind { get; set; }

        [PropertyId(2)]
        LocationMarkerSizes LinkStyleSize { get; set; }

        IInterfaceSchema LinkStyleSettingsInterfaceSchema { get; }
    }
}
