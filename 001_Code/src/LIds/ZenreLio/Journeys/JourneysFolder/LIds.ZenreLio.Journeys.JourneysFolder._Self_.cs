/*
 * Declares one Caption constant in a non-partial _Self_ class, valued with its path minus LIds.
 */
namespace LIds.ZenreLio.Journeys.JourneysFolder
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Journeys.JourneysFolder._Self_.Caption";

	}

}
