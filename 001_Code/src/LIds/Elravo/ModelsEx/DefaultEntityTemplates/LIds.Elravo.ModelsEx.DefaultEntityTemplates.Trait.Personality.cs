/*
 * Adds a nested Personality class to partial Trait, holding one Caption constant named by its
 * path.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  Trait
	{
		public static  partial  class  Personality
		{
			public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Personality.Caption";

		}

	}

}
