/*
 * Looks up the schema entry for the DataLayout or UseInheritance property of a model implementing
 * ICRuleSetModel, indexing its RuleSetModelInterfaceSchema properties by the enum value.
 */
using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.CustomExport
{
	public static class CRuleSetModel
	{
		public const String DataLayoutProperty = "DataLayout";
		public const String UseInheritanceProperty = "UseInheritance";

		public enum Properties
		{
			DataLayout = 1,
			UseInheritance = 2,
		}

		public static PropertySchema GetProperty(BaseModel aModel, CRuleSetModel.Properties aProperty)
		{
			ICRuleSetModel iModel = aModel as ICRuleSetModel;
			// Any other model yields null; the enum starts at 1, so index 0 is never requested
			// here.
			return iModel == null ? null : iModel.RuleSetModelInterfaceSchema.Properties[(int)aProperty];
		}
	}
}
