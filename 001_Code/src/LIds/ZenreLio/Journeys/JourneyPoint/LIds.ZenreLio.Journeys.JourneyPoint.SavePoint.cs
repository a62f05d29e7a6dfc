/*
 * Declares one Default constant in a non-partial static class, valued with its path minus LIds.
 */
namespace LIds.ZenreLio.Journeys.JourneyPoint
{
	public  static  class  SavePoint
	{
		public const  string  Default = "ZenreLio.Journeys.JourneyPoint.SavePoint.Default";

	}

}
