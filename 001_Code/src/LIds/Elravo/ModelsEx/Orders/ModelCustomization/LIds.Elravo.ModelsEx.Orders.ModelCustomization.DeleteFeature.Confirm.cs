/*
 * Nests a Confirm class inside partial DeleteFeature. Its Description value repeats the full path
 * minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  DeleteFeature
	{
		public static  partial  class  Confirm
		{
			public const  string  Description = "Elravo.ModelsEx.Orders.ModelCustomization.DeleteFeature.Confirm.Description";

		}

	}

}
