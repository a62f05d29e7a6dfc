/*
 * Lists shape kinds; Invalid is 0, so a default ShapeType value is Invalid.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    public enum ShapeType
    {
        Invalid,
        Spot,
        Circle,
        Rectangle,
        Path,
        Polygon,
        Link
    }
}
