/*
 * Lists path end caps; ColoredDot, not None, is 0 and the default.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    public enum PathCaps
    {
        ColoredDot,
		None,
		LineArrowHead,
		FilledArrowHead,
		Diamond,
		Square,
		Disc
    }
}
