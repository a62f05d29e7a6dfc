namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
	public  static  partial  class  TraitTextValueMaximumLengthValidator
	{
		public static  partial  class  ContextMessage
		{
			/// <summary>
			/// The nested ContextMessage adds its own segment to the key path.
			/// </summary>
			public const  string  Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitTextValueMaximumLengthValidator.ContextMessage.Caption";

		}

	}

}
