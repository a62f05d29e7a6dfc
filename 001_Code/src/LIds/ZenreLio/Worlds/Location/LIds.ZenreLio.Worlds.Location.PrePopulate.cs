/*
 * Declares one Template constant whose value repeats its qualified name minus LIds.
 */
namespace LIds.ZenreLio.Worlds.Location
{
	public  static  partial  class  PrePopulate
	{
		public const  string  Template = "ZenreLio.Worlds.Location.PrePopulate.Template";

	}

}
