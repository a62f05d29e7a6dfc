/*
 * Declares one Caption constant whose value repeats its full path with the LIds segment removed.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitTechnicalIdentifierReservedValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitTechnicalIdentifierReservedValidator.Caption";

	}

}
