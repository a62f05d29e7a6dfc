/*
 * Lists marker sizes; Inherited is 0, then sizes run from Large down to Small.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    public enum LocationMarkerSizes
    {
        Inherited,
        Large,
        Medium,
        Small
    }
}
