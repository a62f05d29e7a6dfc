/*
 * Holds Caption and Default constants in a non-partial static _Self_ class. Each value is its path
 * minus LIds.
 */
namespace LIds.ZenreLio.Notes.NotesUserFolder
{
	public  static  class  _Self_
	{
		public const  string  Caption = "ZenreLio.Notes.NotesUserFolder._Self_.Caption";

		public const  string  Default = "ZenreLio.Notes.NotesUserFolder._Self_.Default";

	}

}
