/*
 * Defines the anchor of a location item as contract 142: a position as a WPF Point, a colour and a
 * size, numbered 1 to 3, with a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(142)]
    public interface ICLocationItemAnchor : IContract
    {
        [PropertyId(1)]
        System.Windows.Point  AnchorPosition { get; set; }

        [PropertyId(2)]
        Color  AnchorColor { get; set; }

        /// <summary>
        /// LocationAnchorSize has no Inherited member, unlike LocationMarkerSizes.
        /// </summary>
        [PropertyId(3)]
        LocationAnchorSize  AnchorSize { get; set; }
        

        /***** Interface section start *****/

        IInterfaceSchema LocationItemAnchorInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
