/*
 * Declares one Caption constant for this slot MIME-type validator name. Its value is the qualified
 * name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitReferenceSlotValueAssetMimeTypeConstraintValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceSlotValueAssetMimeTypeConstraintValidator.Caption";

	}

}
