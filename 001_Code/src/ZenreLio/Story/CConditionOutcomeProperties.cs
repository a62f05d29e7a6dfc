namespace ZenreLio.Story
{
	// ICCondition / ICOutcome declare no numbered properties yet.
	public static partial class CCondition
	{
		/// <summary>
		/// No members, so a cast to this enum yields only unnamed values.
		/// </summary>
		public enum Properties
		{
		}
	}

	public static partial class COutcome
	{
		public enum Properties
		{
		}
	}
}
