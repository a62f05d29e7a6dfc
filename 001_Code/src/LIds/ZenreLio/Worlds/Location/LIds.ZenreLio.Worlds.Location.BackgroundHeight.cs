/*
 * Declares one Caption constant whose value is its qualified name minus LIds.
 */
namespace LIds.ZenreLio.Worlds.Location
{
	public  static  partial  class  BackgroundHeight
	{
		public const  string  Caption = "ZenreLio.Worlds.Location.BackgroundHeight.Caption";

	}

}
