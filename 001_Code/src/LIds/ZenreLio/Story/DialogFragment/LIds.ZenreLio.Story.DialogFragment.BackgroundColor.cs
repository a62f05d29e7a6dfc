/*
 * Declares one Caption constant whose value is its qualified name minus LIds.
 */
namespace LIds.ZenreLio.Story.DialogFragment
{
	public  static  partial  class  BackgroundColor
	{
		public const  string  Caption = "ZenreLio.Story.DialogFragment.BackgroundColor.Caption";

	}

}
