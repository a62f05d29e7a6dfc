/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class. Each
 * value is its path minus LIds.
 */
namespace LIds.ZenreLio.Worlds.Spot
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Worlds.Spot._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Worlds.Spot._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Worlds.Spot._Self_.Default";

	}

}
