/*
 * Declares one Caption constant in a non-partial _Self_ class, valued with its path minus LIds.
 */
namespace LIds.ZenreLio.Notes.NotesFolder
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Notes.NotesFolder._Self_.Caption";

	}

}
