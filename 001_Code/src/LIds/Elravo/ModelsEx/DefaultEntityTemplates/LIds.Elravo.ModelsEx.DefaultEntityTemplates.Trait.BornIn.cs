/*
 * Adds a nested BornIn class to partial Trait with one self-named Caption constant.
 */
namespace LIds.Elravo.ModelsEx.DefaultEntityTemplates
{
	public  static  partial  class  Trait
	{
		public static  partial  class  BornIn
		{
			public const  string  Caption = "Elravo.ModelsEx.DefaultEntityTemplates.Trait.BornIn.Caption";

		}

	}

}
