/*
 * Declares one Text constant whose value is its qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Errors.LocationImage
{
	public  static  partial  class  Corrupt
	{
		public const  string  Text = "Elravo.ModelsEx.Errors.LocationImage.Corrupt.Text";

	}

}
