/*
 * Defines contract 137 for location text with a forced width and height, both doubles under
 * property numbers 1 and 2, plus a read-only schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(137)]
    public interface ICLocationText : IContract
    {
        [PropertyId(1)]
        double  ForcedWidth { get; set; }

        [PropertyId(2)]
        double  ForcedHeight { get; set; }

        /***** Interface section start *****/

        IInterfaceSchema LocationTextInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
