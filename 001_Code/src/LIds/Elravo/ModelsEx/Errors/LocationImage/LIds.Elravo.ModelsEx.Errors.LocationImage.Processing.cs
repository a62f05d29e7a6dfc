/*
 * Declares one Text constant whose value is its own path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Errors.LocationImage
{
	public  static  partial  class  Processing
	{
		public const  string  Text = "Elravo.ModelsEx.Errors.LocationImage.Processing.Text";

	}

}
