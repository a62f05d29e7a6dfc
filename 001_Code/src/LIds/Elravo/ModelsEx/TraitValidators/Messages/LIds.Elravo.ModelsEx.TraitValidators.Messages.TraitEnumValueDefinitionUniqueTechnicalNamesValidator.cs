/*
 * Declares one Caption constant for this validator class name. Its value mirrors the qualified
 * name without LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitEnumValueDefinitionUniqueTechnicalNamesValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitEnumValueDefinitionUniqueTechnicalNamesValidator.Caption";

	}

}
