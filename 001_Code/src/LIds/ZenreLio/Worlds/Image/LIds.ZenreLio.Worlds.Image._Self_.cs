/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class. Each
 * value is its path minus LIds.
 */
namespace LIds.ZenreLio.Worlds.Image
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Worlds.Image._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Worlds.Image._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Worlds.Image._Self_.Default";

	}

}
