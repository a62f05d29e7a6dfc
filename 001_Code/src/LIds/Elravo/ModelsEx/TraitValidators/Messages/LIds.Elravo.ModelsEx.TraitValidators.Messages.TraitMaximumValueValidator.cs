/*
 * Declares one Caption constant whose value is its qualified name with LIds dropped.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitMaximumValueValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitMaximumValueValidator.Caption";

	}

}
