/*
 * Declares one Description constant whose value repeats its qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Assets.File.Error
{
	public  static  partial  class  OriginalSourceNotAvailable
	{
		public const  string  Description = "Elravo.ModelsEx.Assets.File.Error.OriginalSourceNotAvailable.Description";

	}

}
