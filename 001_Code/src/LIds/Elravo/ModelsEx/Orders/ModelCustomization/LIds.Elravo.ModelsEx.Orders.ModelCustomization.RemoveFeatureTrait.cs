/*
 * Declares one Caption constant whose value mirrors its qualified name without LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  RemoveFeatureTrait
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.ModelCustomization.RemoveFeatureTrait.Caption";

	}

}
