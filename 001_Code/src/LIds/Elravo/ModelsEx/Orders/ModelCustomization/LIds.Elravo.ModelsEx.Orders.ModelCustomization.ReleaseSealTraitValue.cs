/*
 * Declares one Caption constant. Its value differs from SealTraitValue's by the class segment
 * alone.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  ReleaseSealTraitValue
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.ModelCustomization.ReleaseSealTraitValue.Caption";

	}

}
