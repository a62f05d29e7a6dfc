/*
 * Outline colour, size and style property ids and names, with a schema lookup for models
 * implementing ICOutline.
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
	public class COutline
	{
		public enum Properties : int
		{
			OutlineColor = 1,
			OutlineSize = 2,
			OutlineStyle = 3,
		}
		
		public const ushort InterfaceId = 140;
		public const string OutlineColorProperty = "OutlineColor";
		public const string OutlineSizeProperty = "OutlineSize";
		public const string OutlineStyleProperty = "OutlineStyle";
		
		public static PropertySchema GetProperty( BaseModel aModel, Properties aProperty )
		{
			var interfaceModel = aModel as ICOutline;
			// The enum value is the index, so OutlineStyle reads index 3 of
			// OutlineInterfaceSchema.Properties; a model without ICOutline returns null.
			return interfaceModel == null ? null : interfaceModel.OutlineInterfaceSchema.Properties[ ( int ) aProperty ];
		}
	}
}
