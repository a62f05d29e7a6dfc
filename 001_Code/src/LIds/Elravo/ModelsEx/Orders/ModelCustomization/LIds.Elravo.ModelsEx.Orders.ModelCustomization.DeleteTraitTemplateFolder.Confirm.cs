/*
 * Nests Confirm inside partial DeleteTraitTemplateFolder, which is separate from
 * DeleteTraitTemplate, with one self-named Description constant.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  DeleteTraitTemplateFolder
	{
		public static  partial  class  Confirm
		{
			public const  string  Description = "Elravo.ModelsEx.Orders.ModelCustomization.DeleteTraitTemplateFolder.Confirm.Description";

		}

	}

}
