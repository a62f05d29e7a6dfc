/*
 * Declares one Caption constant whose value repeats its qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  CreateTemplateFeature
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.ModelCustomization.CreateTemplateFeature.Caption";

	}

}
