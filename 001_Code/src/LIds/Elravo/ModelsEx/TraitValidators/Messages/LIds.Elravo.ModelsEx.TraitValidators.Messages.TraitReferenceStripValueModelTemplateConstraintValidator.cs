/*
 * Declares one Caption constant for this strip model-template validator name. Its value is the
 * qualified path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitReferenceStripValueModelTemplateConstraintValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceStripValueModelTemplateConstraintValidator.Caption";

	}

}
