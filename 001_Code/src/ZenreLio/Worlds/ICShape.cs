/*
 * Defines contract 44 for a shape: a list of WorldPoint vertices, a pivot held as separate X and Y
 * doubles, its ShapeType and an AutoPivot flag, numbered 1 to 5, with a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(44)]
    public interface ICShape : IContract
    {
        [PropertyId(1)]
        CustodianObservableModelList<WorldPoint>  Vertices { get; set; }

        [PropertyId(2)]
        double  PivotX { get; set; }

        [PropertyId(3)]
        double  PivotY { get; set; }

        [PropertyId(4)]
        ShapeType  ShapeType { get; set; }

        [PropertyId(5)]
        bool  AutoPivot { get; set; }
        
        /***** Interface section start *****/

        IInterfaceSchema ShapeInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
