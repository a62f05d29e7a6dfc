/*
 * Declares one Description constant, valued with its own qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Assets.File.Error
{
	public  static  partial  class  FileLocked
	{
		public const  string  Description = "Elravo.ModelsEx.Assets.File.Error.FileLocked.Description";

	}

}
