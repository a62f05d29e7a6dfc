/*
 * Lists spot marker styles; Inherited is 0 and therefore the default.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    public enum SpotStyleKinds
    {
        Inherited,
		Flag,
		Cross
    }
}
