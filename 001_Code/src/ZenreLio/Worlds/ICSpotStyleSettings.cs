/*
 * Defines contract 134 for spot style settings: a style kind and a size, numbered 1 and 2, with a
 * read-only schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(134)]
    public interface ICSpotStyleSettings : IContract
    {
        [PropertyId(1)]
        SpotStyleKinds  SpotStyleKind { get; set; }

        /// <summary>
        /// Typed LocationMarkerSizes, whose zero value is Inherited, rather than
        /// LocationAnchorSize.
        /// </summary>
        [PropertyId(2)]
        LocationMarkerSizes  SpotStyleSize { get; set; }
        

        /***** Interface section start *****/

        IInterfaceSchema SpotStyleSettingsInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
