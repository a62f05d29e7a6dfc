/*
 * Adds a nested ContextMessage class to partial
 * TraitReferenceStripValueMaximumReferenceCountValidator. The outer Caption lives in a sibling
 * file, and both values repeat their qualified names minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitReferenceStripValueMaximumReferenceCountValidator
	{
		public static  partial  class  ContextMessage
		{
			public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceStripValueMaximumReferenceCountValidator.ContextMessage.Caption";

		}

	}

}
