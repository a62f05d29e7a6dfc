/*
 * Declares one Caption constant, valued with its own qualified name with the LIds segment dropped.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitLocalizedStringUniqueValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitLocalizedStringUniqueValidator.Caption";

	}

}
