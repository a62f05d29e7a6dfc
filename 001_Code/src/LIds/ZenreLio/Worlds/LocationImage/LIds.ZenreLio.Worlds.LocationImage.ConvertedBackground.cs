/*
 * Declares one DisplayName constant whose value is its qualified name minus LIds.
 */
namespace LIds.ZenreLio.Worlds.LocationImage
{
	public  static  partial  class  ConvertedBackground
	{
		public const  string  DisplayName = "ZenreLio.Worlds.LocationImage.ConvertedBackground.DisplayName";

	}

}
