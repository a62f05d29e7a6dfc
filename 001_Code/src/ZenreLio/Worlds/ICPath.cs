/*
 * Defines contract 141 for a path: a start cap and an end cap, both typed PathCaps, and a line
 * width, numbered 1 to 3, with a read-only schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(141)]
    public interface ICPath : IContract
    {
        [PropertyId(1)]
        PathCaps  StartCap { get; set; }

        [PropertyId(2)]
        PathCaps  EndCap { get; set; }

        [PropertyId(3)]
        double  LineWidth { get; set; }

        /***** Interface section start *****/

        IInterfaceSchema PathInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
