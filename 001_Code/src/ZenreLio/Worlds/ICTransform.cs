/*
 * Defines contract 139 for a 2D transform held as seven doubles: a rotation, an X axis and a Y
 * axis each split into X and Y components, and a pivot point, numbered 1 to 7, with a schema
 * getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(139)]
    public interface ICTransform : IContract
    {
        [PropertyId(1)]
        double  TransformRotation { get; set; }

        [PropertyId(2)]
        double  TransformXAxisX { get; set; }

        [PropertyId(3)]
        double  TransformXAxisY { get; set; }

        [PropertyId(4)]
        double  TransformYAxisX { get; set; }

        [PropertyId(5)]
        double  TransformYAxisY { get; set; }

        [PropertyId(6)]
        double  TransformPivotX { get; set; }

        [PropertyId(7)]
        double  TransformPivotY { get; set; }

        /***** Interface section start *****/

        IInterfaceSchema TransformInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
