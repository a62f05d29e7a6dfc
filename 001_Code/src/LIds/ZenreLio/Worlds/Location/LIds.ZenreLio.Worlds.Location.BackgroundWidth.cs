/*
 * Declares one Caption constant whose value is its own path minus LIds.
 */
namespace LIds.ZenreLio.Worlds.Location
{
	public  static  partial  class  BackgroundWidth
	{
		public const  string  Caption = "ZenreLio.Worlds.Location.BackgroundWidth.Caption";

	}

}
