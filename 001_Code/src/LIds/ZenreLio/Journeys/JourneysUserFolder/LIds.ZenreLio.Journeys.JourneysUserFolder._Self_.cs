/*
 * Holds Caption and Default constants in a non-partial static _Self_ class. Each value is its path
 * minus LIds.
 */
namespace LIds.ZenreLio.Journeys.JourneysUserFolder
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Journeys.JourneysUserFolder._Self_.Caption";

		public const  string  Default = "ZenreLio.Journeys.JourneysUserFolder._Self_.Default";

	}

}
