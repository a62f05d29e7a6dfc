/*
 * Adds a nested ContextMessage class to partial TraitNumberMaximumVersusMinimumValidator, holding
 * one Caption whose value keeps its full path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitNumberMaximumVersusMinimumValidator
	{
		public static  partial  class  ContextMessage
		{
			public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitNumberMaximumVersusMinimumValidator.ContextMessage.Caption";

		}

	}

}
