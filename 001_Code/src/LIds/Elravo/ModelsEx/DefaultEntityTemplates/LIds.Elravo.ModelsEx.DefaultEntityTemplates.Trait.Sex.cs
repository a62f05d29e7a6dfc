/*
 * Adds a nested Sex class to partial Trait with one self-named Caption constant.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  Trait
	{
		public static  partial  class  Sex
		{
			public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Sex.Caption";

		}

	}

}
