/*
 * Declares one Caption constant whose value repeats its full path with the leading LIds removed.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitLocalizedStringValidCharsValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitLocalizedStringValidCharsValidator.Caption";

	}

}
