/*
 * Declares one Caption constant, valued with its own qualified name minus the LIds segment.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitStringUniqueValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitStringUniqueValidator.Caption";

	}

}
