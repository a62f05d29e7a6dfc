/*
 * Adds a nested Age class to partial Trait, with one self-named Caption constant.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  Trait
	{
		public static  partial  class  Age
		{
			public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Age.Caption";

		}

	}

}
