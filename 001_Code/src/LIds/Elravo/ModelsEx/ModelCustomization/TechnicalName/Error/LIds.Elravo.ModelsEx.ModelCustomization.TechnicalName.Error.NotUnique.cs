/*
 * Declares one Description constant whose value repeats its deep qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.ModelCustomization.TechnicalName.Error
{
	public  static  partial  class  NotUnique
	{
		public const  string  Description = "Elravo.ModelsEx.ModelCustomization.TechnicalName.Error.NotUnique.Description";

	}

}
