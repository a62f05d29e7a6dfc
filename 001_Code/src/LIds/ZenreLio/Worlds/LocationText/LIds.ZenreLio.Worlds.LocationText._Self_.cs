/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class, so no
 * other file can add members here.
 */
namespace LIds.ZenreLio.Worlds.LocationText
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Worlds.LocationText._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Worlds.LocationText._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Worlds.LocationText._Self_.Default";

	}

}
