/*
 * Defines contract 60 for a point as two doubles, X and Y, under property numbers 1 and 2, with a
 * read-only schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(60)]
    public interface ICWorldPoint : IContract
    {
        [PropertyId(1)]
        double  X { get; set; }

        [PropertyId(2)]
        double  Y { get; set; }

        /***** Interface section start *****/

        IInterfaceSchema WorldPointInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
