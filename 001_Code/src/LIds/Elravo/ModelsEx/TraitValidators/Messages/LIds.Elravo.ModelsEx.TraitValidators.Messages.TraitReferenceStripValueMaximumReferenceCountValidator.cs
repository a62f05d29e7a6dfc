/*
 * Declares the outer Caption of this partial validator class. A sibling file nests ContextMessage
 * inside it.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitReferenceStripValueMaximumReferenceCountValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceStripValueMaximumReferenceCountValidator.Caption";

	}

}
