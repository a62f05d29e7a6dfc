/*
 * Declares a contract for models whose display name can be shown or hidden, colored and sized,
 * using property ids 1 to 3, plus a getter for this interface's schema.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(136)]
    public interface ICModelWithCustomizableDisplayName : IContract
    {
        [PropertyId(1)]
        bool  ShowDisplayName { get; set; }

        [PropertyId(2)]
        Color  DisplayNameColor { get; set; }

        [PropertyId(3)]
        int  DisplayNameSize { get; set; }

        /***** Interface section start *****/

        IInterfaceSchema ModelWithCustomizableDisplayNameInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
