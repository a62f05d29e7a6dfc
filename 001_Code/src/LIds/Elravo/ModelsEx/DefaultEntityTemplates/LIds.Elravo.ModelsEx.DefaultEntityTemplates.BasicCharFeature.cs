/*
 * Declares one Caption constant whose value is its qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  BasicCharFeature
	{
		public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.BasicCharFeature.Caption";

	}

}
