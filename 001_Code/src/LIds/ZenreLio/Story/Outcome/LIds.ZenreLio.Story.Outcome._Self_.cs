/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class. Each
 * value is its path minus LIds.
 */
namespace LIds.ZenreLio.Story.Outcome
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Story.Outcome._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Story.Outcome._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Story.Outcome._Self_.Default";

	}

}
