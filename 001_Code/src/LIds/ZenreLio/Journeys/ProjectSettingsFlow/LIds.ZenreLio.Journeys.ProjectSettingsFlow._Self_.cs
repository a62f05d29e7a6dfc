/*
 * Declares one Caption constant in a non-partial _Self_ class, valued with its path minus LIds.
 */
namespace LIds.ZenreLio.Journeys.ProjectSettingsFlow
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Journeys.ProjectSettingsFlow._Self_.Caption";

	}

}
