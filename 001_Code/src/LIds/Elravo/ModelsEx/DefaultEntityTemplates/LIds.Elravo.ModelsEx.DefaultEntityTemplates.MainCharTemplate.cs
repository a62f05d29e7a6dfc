/*
 * Declares one Caption constant whose value mirrors its qualified name without LIds.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  MainCharTemplate
	{
		public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.MainCharTemplate.Caption";

	}

}
