/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class. Each
 * value is its path minus LIds.
 */
namespace LIds.ZenreLio.Story.Hub
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Story.Hub._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Story.Hub._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Story.Hub._Self_.Default";

	}

}
