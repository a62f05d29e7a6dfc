/*
 * Declares one Caption constant in a non-partial static _Self_ class, valued with its path minus
 * LIds.
 */
namespace LIds.ZenreLio.General.ProjectSettings.ProjectSettingsFolder
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.General.ProjectSettings.ProjectSettingsFolder._Self_.Caption";

	}

}
