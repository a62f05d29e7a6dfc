/*
 * Declares one Caption constant, valued with its own qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitMinimumValueValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitMinimumValueValidator.Caption";

	}

}
