/*
 * Declares one Text constant, valued with its qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Errors.LocationImage
{
	public  static  partial  class  WrongState
	{
		public const  string  Text = "Elravo.ModelsEx.Errors.LocationImage.WrongState.Text";

	}

}
