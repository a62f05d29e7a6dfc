/*
 * Declares one Caption constant for this slot type validator name. Its value is the qualified path
 * minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitReferenceSlotValueTypeConstraintValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceSlotValueTypeConstraintValidator.Caption";

	}

}
