/*
 * Declares one Caption constant whose value is this class's qualified name plus Caption, minus
 * LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitLocalizedStringNonEmptyValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitLocalizedStringNonEmptyValidator.Caption";

	}

}
