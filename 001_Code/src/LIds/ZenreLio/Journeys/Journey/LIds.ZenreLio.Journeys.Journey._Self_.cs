/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class, so no
 * other file can add members here.
 */
namespace LIds.ZenreLio.Journeys.Journey
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Journeys.Journey._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Journeys.Journey._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Journeys.Journey._Self_.Default";

	}

}
