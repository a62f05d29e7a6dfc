/*
 * Declares one Caption constant whose value is its qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  SwitchModelTemplate
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.ModelCustomization.SwitchModelTemplate.Caption";

	}

}
