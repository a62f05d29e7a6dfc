/*
 * Declares one Caption constant whose value mirrors its qualified name without LIds.
 */
namespace LIds.ZenreLio.Story.DialogFragment
{
	public  static  partial  class  Entity
	{
		public const  string  Caption = "ZenreLio.Story.DialogFragment.Entity.Caption";

	}

}
