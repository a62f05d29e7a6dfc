/*
 * Declares one Caption constant for this validator class name. Its value repeats the qualified
 * name without LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitEnumValueDefinitionNonEmptyTechnicalNamesValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitEnumValueDefinitionNonEmptyTechnicalNamesValidator.Caption";

	}

}
