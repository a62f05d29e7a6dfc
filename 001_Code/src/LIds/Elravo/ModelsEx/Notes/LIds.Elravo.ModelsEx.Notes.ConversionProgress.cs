/*
 * Declares Title and Info string constants. Each value is its qualified name without LIds.
 */
namespace LIds.Elravo.ModelsEx.Notes
{
	public  static  partial  class  ConversionProgress
	{
		public const  string  Title = "Elravo.ModelsEx.Notes.ConversionProgress.Title";

		public const  string  Info = "Elravo.ModelsEx.Notes.ConversionProgress.Info";

	}

}
