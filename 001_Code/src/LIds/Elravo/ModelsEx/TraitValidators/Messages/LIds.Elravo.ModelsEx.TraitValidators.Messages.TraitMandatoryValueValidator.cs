/*
 * Declares the outer Caption of this partial class. ContextMessage is nested in it from another
 * file.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitMandatoryValueValidator
	{
		public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitMandatoryValueValidator.Caption";

	}

}
