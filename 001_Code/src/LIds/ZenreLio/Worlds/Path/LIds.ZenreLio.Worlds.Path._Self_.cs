/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class. Each
 * value is its path minus LIds.
 */
namespace LIds.ZenreLio.Worlds.Path
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Worlds.Path._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Worlds.Path._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Worlds.Path._Self_.Default";

	}

}
