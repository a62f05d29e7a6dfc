/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class. Each
 * value is its path minus LIds.
 */
namespace LIds.ZenreLio.Story.Jump
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Story.Jump._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Story.Jump._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Story.Jump._Self_.Default";

	}

}
