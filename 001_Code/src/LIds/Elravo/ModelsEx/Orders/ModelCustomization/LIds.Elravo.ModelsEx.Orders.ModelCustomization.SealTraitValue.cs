/*
 * Declares one Caption constant whose value is its own path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  SealTraitValue
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.ModelCustomization.SealTraitValue.Caption";

	}

}
