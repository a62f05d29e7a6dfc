/*
 * Declares one Caption constant for this strip MIME-type validator name. Its value mirrors the
 * qualified name without LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitReferenceStripValueAssetMimeTypeConstraintValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceStripValueAssetMimeTypeConstraintValidator.Caption";

	}

}
