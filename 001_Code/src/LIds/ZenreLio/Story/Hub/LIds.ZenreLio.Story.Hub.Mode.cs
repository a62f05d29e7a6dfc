/*
 * Declares one Caption constant. Hub.Mode is a class separate from Story.HubMode.
 */
namespace LIds.ZenreLio.Story.Hub
{
	public  static  partial  class  Mode
	{
		public const  string  Caption = "ZenreLio.Story.Hub.Mode.Caption";

	}

}
