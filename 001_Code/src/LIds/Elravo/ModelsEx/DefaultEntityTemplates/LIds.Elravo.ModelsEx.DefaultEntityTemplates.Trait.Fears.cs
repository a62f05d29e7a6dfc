/*
 * Adds a nested Fears class to partial Trait with one self-named Caption constant.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  Trait
	{
		public static  partial  class  Fears
		{
			public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Fears.Caption";

		}

	}

}
