/*
 * Declares one Caption constant whose value mirrors its own path without LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  SetTraitPosition
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.ModelCustomization.SetTraitPosition.Caption";

	}

}
