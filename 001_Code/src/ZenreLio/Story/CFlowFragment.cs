using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.Story
{
	/// <summary>Property names and schema lookup for flow fragments.</summary>
	public static class CFlowFragment
	{
		public enum Properties
		{
			AttachmentsStripSplitHeight = 1
		}
		public const string AttachmentsStripSplitHeightProperty = "AttachmentsStripSplitHeight";

		/// <summary>Gets the schema of the attachments strip split height property of a model.</summary>
		/// <returns>The property schema (or null if the model is no flow fragment).</returns>
		public static PropertySchema GetProperty(BaseModel aModel)
		{
			// The enum value is used directly as the index into the interface schema's property
			// list, so it must match that property's position.
			return (aModel as ICFlowFragment)?.FlowFragmentInterfaceSchema.Properties[(int)Properties.AttachmentsStripSplitHeight];
		}
	}
}
