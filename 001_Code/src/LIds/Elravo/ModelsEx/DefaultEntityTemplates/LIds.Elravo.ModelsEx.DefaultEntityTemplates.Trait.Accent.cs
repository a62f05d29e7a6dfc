/*
 * Adds a nested Accent class to partial Trait, holding one self-named Caption constant.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  Trait
	{
		public static  partial  class  Accent
		{
			public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Accent.Caption";

		}

	}

}
