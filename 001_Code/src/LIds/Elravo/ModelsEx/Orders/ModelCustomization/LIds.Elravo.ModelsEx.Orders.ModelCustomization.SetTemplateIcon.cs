/*
 * Declares one Caption constant, valued with its qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  SetTemplateIcon
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.ModelCustomization.SetTemplateIcon.Caption";

	}

}
