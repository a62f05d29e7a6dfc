/*
 * Declares a Caption and a Text constant. Both values repeat their qualified names without LIds.
 */
namespace LIds.Elravo.ModelsEx.MessageBoxes.ModelCustomization
{
	public  static  partial  class  Finish
	{
		public const  string  Caption = "Elravo.ModelsEx.MessageBoxes.ModelCustomization.Finish.Caption";

		public const  string  Text = "Elravo.ModelsEx.MessageBoxes.ModelCustomization.Finish.Text";

	}

}
