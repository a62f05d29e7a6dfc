/*
 * Nests Confirm inside partial DeleteFeatureFolder, a class separate from DeleteFeature, with one
 * self-named Description.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  DeleteFeatureFolder
	{
		public static  partial  class  Confirm
		{
			public const  string  Description = "Elravo.ModelsEx.Orders.ModelCustomization.DeleteFeatureFolder.Confirm.Description";

		}

	}

}
