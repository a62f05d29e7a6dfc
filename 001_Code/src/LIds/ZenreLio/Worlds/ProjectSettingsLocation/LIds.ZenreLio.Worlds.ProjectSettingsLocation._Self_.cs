/*
 * Declares one Caption constant in a non-partial _Self_ class, valued with its path minus LIds.
 */
namespace LIds.ZenreLio.Worlds.ProjectSettingsLocation
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Worlds.ProjectSettingsLocation._Self_.Caption";

	}

}
