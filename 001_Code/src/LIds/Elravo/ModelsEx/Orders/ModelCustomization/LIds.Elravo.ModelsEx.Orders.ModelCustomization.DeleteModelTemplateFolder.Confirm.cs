/*
 * Nests Confirm inside partial DeleteModelTemplateFolder, which is separate from
 * DeleteModelTemplate, with one self-named Description constant.
 */
namespace LIds.Elravo.ModelsEx.Orders.ModelCustomization
{
	public  static  partial  class  DeleteModelTemplateFolder
	{
		public static  partial  class  Confirm
		{
			public const  string  Description = "Elravo.ModelsEx.Orders.ModelCustomization.DeleteModelTemplateFolder.Confirm.Description";

		}

	}

}
