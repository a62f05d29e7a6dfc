using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.CustomExport
{
    /// <summary>
    /// TypeLayout content type.
    /// </summary>
    public static class CTypeLayout
    {
        /// <summary>
        /// Each value is cast to int and used as the index into the schema's Properties, so these
        /// numbers must equal the property ids; renumbering makes GetProperty return the wrong
        /// schema.
        /// </summary>
        public enum Properties
        {
            TargetType = 1,
            
            TemplateId = 2,
            IsChecked = 3,
        }
        
        /// <summary>
        /// These name strings must stay in step with the enum members above.
        /// </summary>
        public const string TargetTypeProperty = "TargetType";
        
        public const string TemplateIdProperty = "TemplateId";
        
        public const string IsCheckedProperty = "IsChecked";
        
        /// <summary>
        /// Will return a generic <see cref="Elravo.ModelFramework.Schema.PropertySchema" /> instance giving you access to specific informations about a property.
        /// </summary>
        /// <param name="aModel">
        /// The <see cref="Elravo.ModelFramework.BaseModel" /> where you wish to get the schema.
        /// </param>
        /// <param name="aProperty">
        /// A <see cref="ZenreLio.CustomExport.CTypeLayout.Properties" /> value that represents the property whose <see cref="Elravo.ModelFramework.Schema.PropertySchema" /> you want. Mostly autocompleted by Intellisense.
        /// </param>
        /// <returns>
        /// A <see cref="Elravo.ModelFramework.Schema.PropertySchema" /> instance describing the property more in depth.
        /// </returns>
        public static PropertySchema GetProperty(BaseModel aModel, CTypeLayout.Properties aProperty)
        {
            ICTypeLayout vInterfaceInstance = (aModel as ICTypeLayout);
            
            // A model that does not implement ICTypeLayout yields null instead of throwing.
            if (vInterfaceInstance == null)
            {
                return null;
            }
            // The cast is explicit, so an entry of another type throws rather than returning null.
            return ((PropertySchema)(vInterfaceInstance.TypeLayoutModelInterfaceSchema.Properties[((int)(aProperty))]));
        }
    }
}
