/*
 * Adds a nested ContextMessage class to partial TraitNumberMinimumValueValidator, holding one
 * Caption whose value keeps the full path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitNumberMinimumValueValidator
	{
		public static  partial  class  ContextMessage
		{
			public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitNumberMinimumValueValidator.ContextMessage.Caption";

		}

	}

}
