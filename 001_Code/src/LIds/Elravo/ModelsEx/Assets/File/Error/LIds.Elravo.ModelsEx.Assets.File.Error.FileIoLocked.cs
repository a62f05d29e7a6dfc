/*
 * Declares one string constant whose value is its qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Assets.File.Error
{
	public  static  partial  class  FileIoLocked
	{
		public const  string  Description = "Elravo.ModelsEx.Assets.File.Error.FileIoLocked.Description";

	}

}
