/*
 * Declares one Caption constant for this slot model-template validator name. Its value repeats the
 * qualified name without LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitReferenceSlotValueModelTemplateConstraintValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceSlotValueModelTemplateConstraintValidator.Caption";

	}

}
