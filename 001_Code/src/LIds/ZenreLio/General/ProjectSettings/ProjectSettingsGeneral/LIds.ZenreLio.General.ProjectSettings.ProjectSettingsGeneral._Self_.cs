/*
 * Declares one Caption constant in a non-partial _Self_ class, valued with its path minus LIds.
 */
namespace LIds.ZenreLio.General.ProjectSettings.ProjectSettingsGeneral
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.General.ProjectSettings.ProjectSettingsGeneral._Self_.Caption";

	}

}
