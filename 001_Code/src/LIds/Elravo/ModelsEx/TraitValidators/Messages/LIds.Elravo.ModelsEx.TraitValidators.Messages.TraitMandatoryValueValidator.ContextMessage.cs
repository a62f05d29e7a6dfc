/*
 * Adds a nested ContextMessage class to partial TraitMandatoryValueValidator. The outer Caption
 * sits in a sibling file, and the two values differ by the ContextMessage segment.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitMandatoryValueValidator
	{
		public static  partial  class  ContextMessage
		{
			public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitMandatoryValueValidator.ContextMessage.Caption";

		}

	}

}
