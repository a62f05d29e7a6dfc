/*
 * Looks up a property schema on a model that implements ICCondition, indexing its condition
 * interface schema by the enum's integer value; any other model, and null, yields null.
 */
using System.Xml.XPath;
using ZalreZo.Manifests;
using System.Windows;
using System.Security.Cryptography;

namespace ZenreLio.Story
{
	public static partial class CCondition
	{
		public static ModelFramework.Schema.PropertySchema GetProperty(ModelFramework.BaseModel aModel, CCondition.Properties aProperty)
		{
			ICCondition Model = aModel as ICCondition;
			return Model == null ? null : Model.ConditionInterfaceSchema.Properties[(int)aProperty];
		}
	}

}
