/*
 * Declares a contract with one boolean drop-shadow flag, property id 1 under interface id 144,
 * plus a getter for this interface's schema.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(144)]
    public interface ICModelWithDropShadow : IContract
    {
        [PropertyId(1)]
        bool  DropShadow { get; set; }

        /***** Interface section start *****/

        IInterfaceSchema ModelWithDropShadowInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
