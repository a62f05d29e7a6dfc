/*
 * Declares one Caption constant whose value is its own path minus LIds.
 */
namespace LIds.ZenreLio.Story.DialogFragment
{
	public  static  partial  class  PreviewText
	{
		public const  string  Caption = "ZenreLio.Story.DialogFragment.PreviewText.Caption";

	}

}
