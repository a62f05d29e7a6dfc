/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class, so no
 * other file can add members here.
 */
namespace LIds.ZenreLio.Story.Condition
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Story.Condition._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Story.Condition._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Story.Condition._Self_.Default";

	}

}
