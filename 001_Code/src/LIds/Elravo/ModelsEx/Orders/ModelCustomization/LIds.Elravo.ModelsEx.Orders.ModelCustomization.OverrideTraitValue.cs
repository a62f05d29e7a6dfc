/*
 * Declares one Caption constant, valued with its own path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  OverrideTraitValue
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.ModelCustomization.OverrideTraitValue.Caption";

	}

}
