/*
 * Holds Caption, CaptionMulti and Default constants in a non-partial _Self_ class. The partial
 * classes beside it in this namespace each carry one Caption.
 */
namespace LIds.ZenreLio.Story.DialogFragment
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Story.DialogFragment._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Story.DialogFragment._Self_.CaptionMulti";

		public const  string  Default = "ZenreLio.Story.DialogFragment._Self_.Default";

	}

}
