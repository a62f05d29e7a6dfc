/*
 * Declares one Caption constant for this strip type validator name. Its value repeats the
 * qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitReferenceStripValueTypeConstraintValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceStripValueTypeConstraintValidator.Caption";

	}

}
