/*
 * Declares two string constants, All and Either, each valued with its own qualified name minus
 * LIds.
 */
namespace LIds.ZenreLio.Story
{
	public  static  class  HubMode
	{
		public const  string  All = "ZenreLio.Story.HubMode.All";

		public const  string  Either = "ZenreLio.Story.HubMode.Either";

	}

}
