/*
 * Adds a nested Species class to partial Trait with one self-named Caption constant.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  Trait
	{
		public static  partial  class  Species
		{
			public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Species.Caption";

		}

	}

}
