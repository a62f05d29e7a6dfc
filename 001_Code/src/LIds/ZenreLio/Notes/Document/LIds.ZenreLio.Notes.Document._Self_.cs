/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class, so no
 * other file can add members here.
 */
namespace LIds.ZenreLio.Notes.Document
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Notes.Document._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Notes.Document._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Notes.Document._Self_.Default";

	}

}
