/*
 * Nests a Confirm class inside partial DeleteModelTemplate. Its Description value repeats its path
 * minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  DeleteModelTemplate
	{
		public static  partial  class  Confirm
		{
			public const  string  Description = "Elravo.ModelsEx.Orders.ModelCustomization.DeleteModelTemplate.Confirm.Description";

		}

	}

}
