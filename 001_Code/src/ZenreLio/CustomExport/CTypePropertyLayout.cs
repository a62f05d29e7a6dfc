using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.CustomExport
{
    /// <summary>
    /// TypePropertyLayout content type.
    /// </summary>
    public static class CTypePropertyLayout
    {
        /// <summary>
        /// Values are cast to int and used as indexes into the schema's Properties. They must equal
        /// the PropertyIdAttribute ids 1 to 5 on ICTypePropertyLayout.
        /// </summary>
        public enum Properties
        {
            FeatureId = 1,
            PropertyId = 2,
            IsIncluded = 3,
            /// <summary>
            /// No explicit value, so this takes 4 by following IsIncluded = 3. That matches
            /// PropertyIdAttribute(4) on Settings; inserting a member above would shift it.
            /// </summary>
            Settings,
            SurrogatePropertyName = 5,
        }
        
        public const string FeatureIdProperty = "FeatureId";
        
        public const string PropertyIdProperty = "PropertyId";
        
        public const string SettingsProperty = "Settings";

        public const string IsIncludedProperty = "IsIncluded";

        public const string SurrogatePropertyNameProperty = "SurrogatePropertyName";

        /// <summary>
        /// Will return a generic <see cref="Elravo.ModelFramework.Schema.PropertySchema" /> instance giving you access to specific informations about a property.
        /// </summary>
        /// <param name="aModel">
        /// The <see cref="Elravo.ModelFramework.BaseModel" /> where you wish to get the schema.
        /// </param>
        /// <param name="aProperty">
        /// A <see cref="ZenreLio.CustomExport.CTypePropertyLayout.Properties" /> value that represents the property whose <see cref="Elravo.ModelFramework.Schema.PropertySchema" /> you want. Mostly autocompleted by Intellisense.
        /// </param>
        /// <returns>
        /// A <see cref="Elravo.ModelFramework.Schema.PropertySchema" /> instance describing the property more in depth.
        /// </returns>
        public static PropertySchema GetProperty(BaseModel aModel, CTypePropertyLayout.Properties aProperty)
        {
            ICTypePropertyLayout vInterfaceInstance = (aModel as ICTypePropertyLayout);
            
            // A model that does not implement ICTypePropertyLayout yields null instead of
            // throwing.
            if (vInterfaceInstance == null)
            {
                return null;
            }
            // The explicit cast throws if the entry is not a PropertySchema.
            return ((PropertySchema)(vInterfaceInstance.TypePropertyLayoutModelInterfaceSchema.Properties[((int)(aProperty))]));
        }
    }
}
