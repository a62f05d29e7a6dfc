/*
 * Adds a nested Skills class to partial Trait with one self-named Caption constant.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  Trait
	{
		public static  partial  class  Skills
		{
			public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Skills.Caption";

		}

	}

}
