/*
 * Declares one Caption constant whose value mirrors its qualified name without the LIds segment.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitLocalizedTextLengthValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitLocalizedTextLengthValidator.Caption";

	}

}
