/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial static _Self_ class, so no
 * other file can add members here.
 */
namespace LIds.ZenreLio.Story.FlowFragment
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Story.FlowFragment._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Story.FlowFragment._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Story.FlowFragment._Self_.Default";

	}

}
