/*
 * Holds Caption and CaptionMulti constants in a non-partial static _Self_ class. Each value is its
 * path minus LIds.
 */
namespace LIds.ZenreLio.Scripting.Namespace
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Scripting.Namespace._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Scripting.Namespace._Self_.CaptionMulti";

	}

}
