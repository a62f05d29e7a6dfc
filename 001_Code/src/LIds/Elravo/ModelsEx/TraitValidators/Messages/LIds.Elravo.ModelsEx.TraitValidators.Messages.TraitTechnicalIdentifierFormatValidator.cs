/*
 * Declares one Caption constant whose value mirrors its qualified name without the leading LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitTechnicalIdentifierFormatValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitTechnicalIdentifierFormatValidator.Caption";

	}

}
