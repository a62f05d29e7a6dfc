/*
 * Declares one Caption constant whose value is its qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  MoveTemplateFeature
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.ModelCustomization.MoveTemplateFeature.Caption";

	}

}
