using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Worlds
{
    /// <summary>
    /// A mixin for the model properties of a location anchor.
    /// </summary>
    public static class CLocationItemAnchor
    {
        /// <summary>
        /// Model properties of this mixin.
        /// </summary>
        public enum Properties
        {
            /// <summary>
            /// Each value is used as an index into the interface schema's Properties list, so it
            /// must match that list's order. The values start at 1, so index 0 is never reached
            /// through this enum.
            /// </summary>
            AnchorPosition=1,
            AnchorColor=2,
            AnchorSize=3,
        }

        /// <summary>
        /// Gets the schema for the given property.
        /// </summary>
        public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
        {
            // A model that does not implement ICLocationItemAnchor gets null rather than an
            // exception, so callers must check the result.
            var diagItem = aModel as ICLocationItemAnchor;
            return diagItem==null ? null : (PropertySchema)diagItem.LocationItemAnchorInterfaceSchema.Properties[(int)aProperty];
        }

        /// <summary>
        /// Name of the AnchorPosition property.
        /// </summary>
        public const String AnchorPositionProperty = "AnchorPosition";

        /// <summary>
        /// Name of the AnchorColor property.
        /// </summary>
        public const String AnchorColorProperty = "AnchorColor";

        /// <summary>
        /// Name of the AnchorSize property.
        /// </summary>
        public const String AnchorSizeProperty = "AnchorSize";
    }
}
