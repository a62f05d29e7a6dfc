/*
 * Lists link display styles; Inherited is 0, so it is the default value.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    public enum LinkStyleKinds
    {
        Inherited,
		PreviewImage,
		IconOnly,
		Minimal
    }
}
