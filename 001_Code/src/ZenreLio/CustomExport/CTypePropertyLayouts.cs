using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.CustomExport
{
    /// <summary>
    /// TypePropertyLayouts content type.
    /// </summary>
    public static class CTypePropertyLayouts
    {
        /// <summary>
        /// The value is cast to int and used as the index into the schema's Properties, so it must
        /// equal the schema property id.
        /// </summary>
        public enum Properties
        {
            TypePropertyLayouts = 1,
        }
        
        public const string TypePropertyLayoutsProperty = "TypePropertyLayouts";
        
        /// <summary>
        /// Will return a generic <see cref="Elravo.ModelFramework.Schema.PropertySchema" /> instance giving you access to specific informations about a property.
        /// </summary>
        /// <param name="aModel">
        /// The <see cref="Elravo.ModelFramework.BaseModel" /> where you wish to get the schema.
        /// </param>
        /// <param name="aProperty">
        /// A <see cref="ZenreLio.CustomExport.CTypePropertyLayouts.Properties" /> value that represents the property whose <see cref="Elravo.ModelFramework.Schema.PropertySchema" /> you want. Mostly autocompleted by Intellisense.
        /// </param>
        /// <returns>
        /// A <see cref="Elravo.ModelFramework.Schema.PropertySchema" /> instance describing the property more in depth.
        /// </returns>
        public static PropertySchema GetProperty(BaseModel aModel, CTypePropertyLayouts.Properties aProperty)
        {
            ICTypePropertyLayouts vInterfaceInstance = (aModel as ICTypePropertyLayouts);
            
            // A model that does not implement ICTypePropertyLayouts yields null instead of
            // throwing.
            if (vInterfaceInstance == null)
            {
                return null;
            }
            // The explicit cast throws if the entry is not a PropertySchema.
            return ((PropertySchema)(vInterfaceInstance.TypePropertyLayoutsInterfaceSchema.Properties[((int)(aProperty))]));
        }
    }
}
