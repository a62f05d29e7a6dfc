/*
 * Declares one Caption constant whose value mirrors its qualified name without LIds.
 */
namespace LIds.ZenreLio.Worlds.Location
{
	public  static  partial  class  BackgroundViewport
	{
		public const  string  Caption = "ZenreLio.Worlds.Location.BackgroundViewport.Caption";

	}

}
