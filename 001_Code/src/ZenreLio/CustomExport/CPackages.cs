/*
 * Looks up the schema entry of a packages property on a model by indexing the model's
 * PackagesInterfaceSchema property list with the enum value.
 */
using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.CustomExport
{
	public static class CPackages
	{
		public const String PackagesProperty = "Packages";

		public enum Properties
		{
			Packages = 1,
		}

		public static PropertySchema GetProperty(BaseModel aModel, CPackages.Properties aProperty)
		{
			ICPackages iModel = aModel as ICPackages;
			// A model that does not implement ICPackages gives null rather than throwing.
			return iModel == null ? null : iModel.PackagesInterfaceSchema.Properties[(int)aProperty];
		}
	}
}
