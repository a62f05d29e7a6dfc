/*
 * Declares one Caption constant, valued with its own path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders
{
	public  static  partial  class  TargetPinIndex
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.TargetPinIndex.Caption";

	}

}
