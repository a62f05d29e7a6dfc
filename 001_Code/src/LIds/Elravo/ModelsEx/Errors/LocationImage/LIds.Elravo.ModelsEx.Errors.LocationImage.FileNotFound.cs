/*
 * Declares one Text constant, valued with its own path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Errors.LocationImage
{
	public  static  partial  class  FileNotFound
	{
		public const  string  Text = "Elravo.ModelsEx.Errors.LocationImage.FileNotFound.Text";

	}

}
