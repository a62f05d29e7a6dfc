/*
 * Declares one Caption constant, valued with its own path minus LIds.
 */
namespace LIds.ZenreLio.Worlds.Location
{
	public  static  partial  class  BackgroundOpacity
	{
		public const  string  Caption = "ZenreLio.Worlds.Location.BackgroundOpacity.Caption";

	}

}
