/*
 * Declares one Caption constant for this validator class name. Its value is the qualified name
 * minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitEnumValueDefinitionUniqueDisplayNamesValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitEnumValueDefinitionUniqueDisplayNamesValidator.Caption";

	}

}
