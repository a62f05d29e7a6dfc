/*
 * Declares a Caption and a Text constant. Each value is the member's qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.MessageBoxes.ModelCustomization
{
	public  static  partial  class  Cancel
	{
		public const  string  Caption = "Elravo.ModelsEx.MessageBoxes.ModelCustomization.Cancel.Caption";

		public const  string  Text = "Elravo.ModelsEx.MessageBoxes.ModelCustomization.Cancel.Text";

	}

}
