/*
 * Holds Caption and Default constants in a non-partial static _Self_ class. Each value is the
 * member's path minus LIds.
 */
namespace LIds.ZenreLio.Worlds.LocationLayerUserFolder
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Worlds.LocationLayerUserFolder._Self_.Caption";

		public const  string  Default = "ZenreLio.Worlds.LocationLayerUserFolder._Self_.Default";

	}

}
