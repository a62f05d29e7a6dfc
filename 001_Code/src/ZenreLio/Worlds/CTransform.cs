/*
 * Transform property ids and names for rotation, the X and Y axis components and the pivot, plus a
 * schema lookup on models implementing ICTransform.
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
	public class CTransform
	{
		/// <summary>
		/// Ids run from 1 to 7 and are used as indexes into TransformInterfaceSchema.Properties, so
		/// each must match that schema's position for the property.
		/// </summary>
		public enum Properties : int
		{
			TransformRotation = 1,
			TransformXAxisX = 2,
			TransformXAxisY = 3,
			TransformYAxisX = 4,
			TransformYAxisY = 5,
			TransformPivotX = 6,
			TransformPivotY = 7,
		}
		
		public const string TransformRotationProperty = "TransformRotation";
		public const string TransformXAxisXProperty = "TransformXAxisX";
		public const string TransformXAxisYProperty = "TransformXAxisY";
		public const string TransformYAxisXProperty = "TransformYAxisX";
		public const string TransformYAxisYProperty = "TransformYAxisY";
		public const string TransformPivotXProperty = "TransformPivotX";
		public const string TransformPivotYProperty = "TransformPivotY";
		
		public static PropertySchema GetProperty( BaseModel aModel, Properties aProperty )
		{
			var interfaceModel = aModel as ICTransform;
			// Null for models lacking ICTransform; otherwise, for example, TransformPivotY reads
			// index 7.
			return interfaceModel == null ? null : interfaceModel.TransformInterfaceSchema.Properties[ ( int ) aProperty ];
		}
	}
}
