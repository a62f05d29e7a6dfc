/*
 * Adds a nested ContextMessage class to partial TraitNumberMinimumVersusMaximumValidator, holding
 * one Caption whose value keeps its full path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitNumberMinimumVersusMaximumValidator
	{
		public static  partial  class  ContextMessage
		{
			public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitNumberMinimumVersusMaximumValidator.ContextMessage.Caption";

		}

	}

}
