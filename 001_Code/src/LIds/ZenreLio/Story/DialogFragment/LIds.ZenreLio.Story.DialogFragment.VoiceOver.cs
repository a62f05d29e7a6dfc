/*
 * Declares one Caption constant, valued with its qualified name minus LIds.
 */
namespace LIds.ZenreLio.Story.DialogFragment
{
	public  static  partial  class  VoiceOver
	{
		public const  string  Caption = "ZenreLio.Story.DialogFragment.VoiceOver.Caption";

	}

}
