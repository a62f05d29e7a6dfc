/*
 * Declares one Caption constant, valued with its own path minus LIds.
 */
namespace LIds.ZenreLio.Story.DialogFragment
{
	public  static  partial  class  CompleteText
	{
		public const  string  Caption = "ZenreLio.Story.DialogFragment.CompleteText.Caption";

	}

}
