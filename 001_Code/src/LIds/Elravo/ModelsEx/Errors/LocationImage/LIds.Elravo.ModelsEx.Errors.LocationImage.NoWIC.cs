/*
 * Declares one Text constant whose value mirrors its qualified name without LIds.
 */
namespace LIds.Elravo.ModelsEx.Errors.LocationImage
{
	public  static  partial  class  NoWIC
	{
		public const  string  Text = "Elravo.ModelsEx.Errors.LocationImage.NoWIC.Text";

	}

}
