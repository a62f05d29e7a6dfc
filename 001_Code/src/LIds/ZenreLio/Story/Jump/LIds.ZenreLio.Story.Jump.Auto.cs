/*
 * Declares one Caption constant whose value is its qualified name minus LIds.
 */
namespace LIds.ZenreLio.Story.Jump
{
	public  static  partial  class  Auto
	{
		public const  string  Caption = "ZenreLio.Story.Jump.Auto.Caption";

	}

}
