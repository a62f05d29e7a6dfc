/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class. Each
 * value is its path minus LIds.
 */
namespace LIds.ZenreLio.Worlds.Zone
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Worlds.Zone._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Worlds.Zone._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Worlds.Zone._Self_.Default";

	}

}
