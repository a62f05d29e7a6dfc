/*
 * Declares one Caption constant whose value repeats its qualified name minus LIds.
 */
namespace LIds.ZenreLio.Story.DialogFragment
{
	public  static  partial  class  StageDirections
	{
		public const  string  Caption = "ZenreLio.Story.DialogFragment.StageDirections.Caption";

	}

}
