/*
 * Nests a Confirm class inside partial DeleteTraitTemplate. Its Description value repeats its path
 * minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  DeleteTraitTemplate
	{
		public static  partial  class  Confirm
		{
			public const  string  Description = "Elravo.ModelsEx.Orders.ModelCustomization.DeleteTraitTemplate.Confirm.Description";

		}

	}

}
