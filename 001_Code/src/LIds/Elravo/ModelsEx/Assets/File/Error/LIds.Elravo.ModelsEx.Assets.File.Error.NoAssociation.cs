/*
 * Declares one Description constant whose value mirrors its path without LIds.
 */
namespace LIds.Elravo.ModelsEx.Assets.File.Error
{
	public  static  partial  class  NoAssociation
	{
		public const  string  Description = "Elravo.ModelsEx.Assets.File.Error.NoAssociation.Description";

	}

}
