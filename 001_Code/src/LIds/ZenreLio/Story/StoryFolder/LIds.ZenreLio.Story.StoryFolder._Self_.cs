/*
 * Declares one Caption constant in a non-partial _Self_ class, valued with its path minus LIds.
 */
namespace LIds.ZenreLio.Story.StoryFolder
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Story.StoryFolder._Self_.Caption";

	}

}
