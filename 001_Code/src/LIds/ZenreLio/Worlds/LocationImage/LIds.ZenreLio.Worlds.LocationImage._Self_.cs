/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial _Self_ class. It sits beside
 * the partial ConvertedBackground class in this namespace.
 */
namespace LIds.ZenreLio.Worlds.LocationImage
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Worlds.LocationImage._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Worlds.LocationImage._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Worlds.LocationImage._Self_.Default";

	}

}
