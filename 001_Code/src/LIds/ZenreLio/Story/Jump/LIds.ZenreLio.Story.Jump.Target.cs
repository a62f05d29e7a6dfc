/*
 * Declares one Caption constant whose value mirrors its qualified name without LIds.
 */
namespace LIds.ZenreLio.Story.Jump
{
	public  static  partial  class  Target
	{
		public const  string  Caption = "ZenreLio.Story.Jump.Target.Caption";

	}

}
