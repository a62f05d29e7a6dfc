/*
 * Declares one Caption constant for this validator class name. Its value is the qualified path
 * minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitEnumValueDefinitionTechnicalNamesFormatValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitEnumValueDefinitionTechnicalNamesFormatValidator.Caption";

	}

}
