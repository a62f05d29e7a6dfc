/*
 * Adds a nested Habits class to partial Trait with one self-named Caption constant.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  Trait
	{
		public static  partial  class  Habits
		{
			public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Habits.Caption";

		}

	}

}
