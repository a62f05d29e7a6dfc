using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Worlds
{
    /// <summary>
    /// A mixin for the model properties of a location text.
    /// </summary>
    public static class CLocationText
    {
        /// <summary>
        /// Model properties of this mixin.
        /// </summary>
        public enum Properties
        {
            /// <summary>
            /// Used as an index into the interface schema's Properties list, so the order must
            /// match it. Index 0 is never reached through this enum.
            /// </summary>
            ForcedWidth=1,
            ForcedHeight=2,
        }

        /// <summary>
        /// Gets the schema for the given property.
        /// </summary>
        public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
        {
            // A model without ICLocationText yields null rather than throwing.
            var diagItem = aModel as ICLocationText;
            return diagItem==null ? null : (PropertySchema)diagItem.LocationTextInterfaceSchema.Properties[(int)aProperty];
        }

        /// <summary>
        /// Name of the ForcedWidth property.
        /// </summary>
        public const String ForcedWidthProperty = "ForcedWidth";

        /// <summary>
        /// Name of the ForcedHeight property.
        /// </summary>
        public const String ForcedHeightProperty = "ForcedHeight";
    }
}
