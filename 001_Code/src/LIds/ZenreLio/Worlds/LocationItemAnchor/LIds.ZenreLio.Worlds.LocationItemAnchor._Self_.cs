/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class. Each
 * value repeats the member's qualified name without the LIds segment.
 */
namespace LIds.ZenreLio.Worlds.LocationItemAnchor
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Worlds.LocationItemAnchor._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Worlds.LocationItemAnchor._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Worlds.LocationItemAnchor._Self_.Default";

	}

}
