/*
 * Holds search and progress caption and text constants in a non-partial static _Self_ class. Each
 * value repeats the member's qualified name without the LIds segment, and no other file can add
 * members here.
 */
namespace LIds.ZenreLio.Scripting.Refactoring
{
	public  static  class  _Self_
	{
		public const  string  SearchCaption = "ZenreLio.Scripting.Refactoring._Self_.SearchCaption";

		public const  string  SearchText = "ZenreLio.Scripting.Refactoring._Self_.SearchText";

		public const  string  ProgressCaption = "ZenreLio.Scripting.Refactoring._Self_.ProgressCaption";

		public const  string  ProgressText = "ZenreLio.Scripting.Refactoring._Self_.ProgressText";

	}

}
