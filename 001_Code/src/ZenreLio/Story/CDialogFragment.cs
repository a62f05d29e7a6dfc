/*
 * Looks up dialog-fragment property schemas on ICDialogFragment models by enum value and names the
 * three properties as string constants.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.Story
{
	public static class CDialogFragment{
		public const string PreviewTextProperty = "PreviewText";
		public const string StageDirectionsProperty = "StageDirections";
		public const string EntityProperty = "Entity";

		public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
		{
			ICDialogFragment mydModel= aModel as ICDialogFragment;
			// Null or other models yield null; enum values index the list directly, so index 0 is
			// never requested.
			return mydModel == null ? null : (PropertySchema)mydModel.DialogFragmentInterfaceSchema.Properties[(int)aProperty];
		}

		public enum Properties
		{
			PreviewText = 1,
			StageDirections = 2,
			Entity = 3,
		}
	}
}
