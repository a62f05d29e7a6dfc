/*
 * Nests a Dialog class with Title and InfoText constants inside partial FinishEditing. That Dialog
 * class is distinct from the one in the Story namespace, and each value keeps its full path minus
 * LIds.
 */
namespace LIds.Elravo.ModelsEx.MessageBoxes.ModelCustomization
{
	public  static  partial  class  FinishEditing
	{
		public static  partial  class  Dialog
		{
			public const  string  Title = "Elravo.ModelsEx.MessageBoxes.ModelCustomization.FinishEditing.Dialog.Title";

			public const  string  InfoText = "Elravo.ModelsEx.MessageBoxes.ModelCustomization.FinishEditing.Dialog.InfoText";

		}

	}

}
