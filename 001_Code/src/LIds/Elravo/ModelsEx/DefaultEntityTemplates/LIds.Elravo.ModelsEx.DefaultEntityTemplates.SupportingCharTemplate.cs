/*
 * Declares one Caption constant whose value is its own path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  SupportingCharTemplate
	{
		public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.SupportingCharTemplate.Caption";

	}

}
