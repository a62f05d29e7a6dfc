/*
 * Defines contract 140 for an outline: its colour, a size as a double and a line pattern from
 * OutlineStyle, numbered 1 to 3, with a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(140)]
    public interface ICOutline : IContract
    {
        [PropertyId(1)]
        Color  OutlineColor { get; set; }

        [PropertyId(2)]
        double  OutlineSize { get; set; }

        [PropertyId(3)]
        OutlineStyle  OutlineStyle { get; set; }

        /***** Interface section start *****/

        IInterfaceSchema OutlineInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
