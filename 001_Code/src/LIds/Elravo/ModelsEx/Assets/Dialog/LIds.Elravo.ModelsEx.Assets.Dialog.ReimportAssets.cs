/*
 * Holds five string constants for a reimport dialog. ProgressTitle and InfoLine match the member
 * names of the sibling dialog classes, and the other three name separate conditions. Every value
 * is the member's qualified name minus the leading LIds segment.
 */
namespace LIds.Elravo.ModelsEx.Assets.Dialog
{
	public  static  partial  class  ReimportAssets
	{
		public const  string  ProgressTitle = "Elravo.ModelsEx.Assets.Dialog.ReimportAssets.ProgressTitle";

		public const  string  InfoLine = "Elravo.ModelsEx.Assets.Dialog.ReimportAssets.InfoLine";

		public const  string  LockedInSCM = "Elravo.ModelsEx.Assets.Dialog.ReimportAssets.LockedInSCM";

		public const  string  TargetFileNotWriteable = "Elravo.ModelsEx.Assets.Dialog.ReimportAssets.TargetFileNotWriteable";

		public const  string  SourceNotAvailable = "Elravo.ModelsEx.Assets.Dialog.ReimportAssets.SourceNotAvailable";

	}

}
