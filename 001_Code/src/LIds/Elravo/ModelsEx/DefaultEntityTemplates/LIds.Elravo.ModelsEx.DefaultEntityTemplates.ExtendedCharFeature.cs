/*
 * Declares one Caption constant, valued with its own path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  ExtendedCharFeature
	{
		public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.ExtendedCharFeature.Caption";

	}

}
