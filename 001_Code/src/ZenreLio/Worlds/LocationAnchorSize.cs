/*
 * Lists anchor sizes from Small upward; Small is 0 and the default.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    public enum LocationAnchorSize
    {
        Small,
        Medium,
        Large
    }
}
