/*
 * Declares one Caption constant. This New is a separate class from Story.DialogFragment.New.
 */
namespace LIds.ZenreLio.Story.Jump
{
	public  static  partial  class  New
	{
		public const  string  Caption = "ZenreLio.Story.Jump.New.Caption";

	}

}
