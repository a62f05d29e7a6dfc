/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class. Each
 * value repeats its qualified name without LIds.
 */
namespace LIds.ZenreLio.Notes.TextObject
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Notes.TextObject._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Notes.TextObject._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Notes.TextObject._Self_.Default";

	}

}
