/*
 * Holds Caption and CaptionMulti constants in a non-partial _Self_ class that sits beside the
 * partial Type class in this namespace.
 */
namespace LIds.ZenreLio.Scripting.Variable
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Scripting.Variable._Self_.Caption";

		public const  string  CaptionMulti = "ZenreLio.Scripting.Variable._Self_.CaptionMulti";

	}

}
