/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class. Each
 * value is its path minus LIds.
 */
namespace LIds.ZenreLio.Story.Dialog
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Story.Dialog._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Story.Dialog._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Story.Dialog._Self_.Default";

	}

}
