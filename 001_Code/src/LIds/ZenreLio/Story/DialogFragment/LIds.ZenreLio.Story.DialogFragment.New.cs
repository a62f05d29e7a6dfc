/*
 * Declares one Caption constant. This New is a separate class from Story.Jump.New.
 */
namespace LIds.ZenreLio.Story.DialogFragment
{
	public  static  partial  class  New
	{
		public const  string  Caption = "ZenreLio.Story.DialogFragment.New.Caption";

	}

}
