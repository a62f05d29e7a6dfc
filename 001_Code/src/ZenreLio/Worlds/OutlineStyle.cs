/*
 * Lists outline line patterns; Solid is 0, so it is the default value.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    public enum OutlineStyle
    {
        Solid,
		Dot,
		Dash,
		DashDot,
		DashDotDot
    }
}
