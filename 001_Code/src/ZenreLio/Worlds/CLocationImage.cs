/*
 * Names the location-image properties both by numeric id and by string, and looks up a property's
 * schema on a model that implements ICLocationImage.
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
	public static class CLocationImage 
	{
		public enum Properties : int
		{
			ClipRect = 1,
			ImageOpacity = 2,
			ImageAsset = 3,
			CachedImageWidth = 4,
			CachedImageHeight = 5,
		}
		
		
		public const string ClipRect = "ClipRect";
		public const string ImageOpacity = "ImageOpacity";
		public const string ImageAsset = "ImageAsset";
		public const string CachedImageWidth = "CachedImageWidth";
		public const string CachedImageHeight = "CachedImageHeight";
		
		
		public static PropertySchema GetProperty( BaseModel aModel, Properties aProperty )
		{
			var interfaceModel = aModel as ICLocationImage;
			// The enum value is used directly as the index into the interface schema's Properties,
			// so ClipRect reads index 1; a model without the interface yields null instead of a
			// lookup.
			return interfaceModel == null ? null : interfaceModel.LocationImageInterfaceSchema.Properties[ ( int ) aProperty ];
		}
	}
}
