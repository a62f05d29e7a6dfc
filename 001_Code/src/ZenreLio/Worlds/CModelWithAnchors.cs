/*
 * Identifies the anchors property by id and by name and fetches its schema from models
 * implementing ICModelWithAnchors.
 */
using Elravo.ModelFramework.Serialization.Json;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Search;
using Elravo.ModelFramework.Schema;
using Elravo.UtilPac.Types;
using Elravo.UtilPac.Type;
using Elravo.ModelFramework.Modified;
using PropertySchema = Elravo.ModelFramework.Schema.PropertySchema;

namespace ZenreLio.Worlds
{
	public class CModelWithAnchors
	{
		public enum Properties : int
		{
			Anchors = 1,
		}
		
		public const string AnchorsProperty = "Anchors";
		
		public static PropertySchema GetProperty( BaseModel aModel, Properties aProperty )
		{
			var interfaceModel = aModel as ICModelWithAnchors;
			// Anchors reads index 1 of the schema's Properties; any other model gets null.
			return interfaceModel == null ? null : interfaceModel.ModelWithAnchorsInterfaceSchema.Properties[ ( int ) aProperty ];
		}
	}
}
