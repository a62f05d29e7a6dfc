/*
 * Holds Caption and Default constants in a non-partial static _Self_ class. Each value is its path
 * minus LIds.
 */
namespace LIds.ZenreLio.Worlds.WorldsUserFolder
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Worlds.WorldsUserFolder._Self_.Caption";

		public const  string  Default = "ZenreLio.Worlds.WorldsUserFolder._Self_.Default";

	}

}
