/*
 * Defines contract 45 for a spot, which has no numbered properties and only the read-only schema
 * getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(45)]
    public interface ICSpot : IContract
    {
        /***** Interface section start *****/

        IInterfaceSchema SpotInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
