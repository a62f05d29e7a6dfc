/*
 * Returns the outcome interface schema's property at the index given by the enum's integer value,
 * or null when the model is null or does not implement ICOutcome.
 */
using System.Xml.XPath;
using ZalreZo.Manifests;
using System.Windows;
using System.Security.Cryptography;

namespace ZenreLio.Story
{
	public static partial class COutcome
	{
		public static ModelFramework.Schema.PropertySchema GetProperty(ModelFramework.BaseModel aModel, COutcome.Properties aProperty)
		{
			ICOutcome Model = aModel as ICOutcome;
			return Model == null ? null : Model.OutcomeInterfaceSchema.Properties[(int)aProperty];
		}
	}

}
