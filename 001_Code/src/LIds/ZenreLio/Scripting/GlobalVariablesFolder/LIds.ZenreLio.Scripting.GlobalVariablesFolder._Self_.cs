/*
 * Declares one Caption constant in a non-partial _Self_ class, valued with its path minus LIds.
 */
namespace LIds.ZenreLio.Scripting.GlobalVariablesFolder
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Scripting.GlobalVariablesFolder._Self_.Caption";

	}

}
