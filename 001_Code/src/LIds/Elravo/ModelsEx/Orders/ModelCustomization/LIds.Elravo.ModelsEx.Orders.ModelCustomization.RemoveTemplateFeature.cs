/*
 * Declares one Caption constant whose value repeats its qualified name minus the LIds segment.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  RemoveTemplateFeature
	{
		public const  string  Caption = "Elravo.ModelsEx.Orders.ModelCustomization.RemoveTemplateFeature.Caption";

	}

}
