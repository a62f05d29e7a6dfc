/*
 * Holds three string constants for one dialog. Each value spells out the member's own qualified
 * name with the leading LIds segment dropped, so a key can be read straight back to its
 * declaration.
 */
namespace LIds.Elravo.ModelsEx.Assets.Dialog
{
	public  static  partial  class  AssetsBusy
	{
		public const  string  ProgressTitle = "Elravo.ModelsEx.Assets.Dialog.AssetsBusy.ProgressTitle";

		public const  string  InfoLine = "Elravo.ModelsEx.Assets.Dialog.AssetsBusy.InfoLine";

		public const  string  WorkingDetails = "Elravo.ModelsEx.Assets.Dialog.AssetsBusy.WorkingDetails";

	}

}
