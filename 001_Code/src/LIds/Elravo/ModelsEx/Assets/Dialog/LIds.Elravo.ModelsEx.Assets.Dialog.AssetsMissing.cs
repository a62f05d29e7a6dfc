/*
 * Holds four string constants for a dialog about missing assets. Each value repeats the member's
 * qualified name without the leading LIds segment. ProgressTitle and InfoLine reuse the member
 * names of the sibling dialog classes but carry distinct values.
 */
namespace LIds.Elravo.ModelsEx.Assets.Dialog
{
	public  static  partial  class  AssetsMissing
	{
		public const  string  ProgressTitle = "Elravo.ModelsEx.Assets.Dialog.AssetsMissing.ProgressTitle";

		public const  string  InfoLine = "Elravo.ModelsEx.Assets.Dialog.AssetsMissing.InfoLine";

		public const  string  AssetFileMissing = "Elravo.ModelsEx.Assets.Dialog.AssetsMissing.AssetFileMissing";

		public const  string  AssetFileMissingResolveGuide = "Elravo.ModelsEx.Assets.Dialog.AssetsMissing.AssetFileMissingResolveGuide";

	}

}
