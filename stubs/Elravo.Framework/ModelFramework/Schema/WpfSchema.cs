// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Elravo.ModelFramework.MetaData;
using Elravo.ModelFramework.Schema;

namespace Elravo.Wpf.Framework.Schema
{
    public class ClassSchema : IClassSchema
    {
        protected ClassSchema(Type aType, IPropertySchema[] aProperties, IInterfaceSchema[] aInterfaceSchemas, ushort aId, byte aVersion)
        {
            Type = aType;
            Properties = aProperties;
            InterfaceSchemas = aInterfaceSchemas;
            Id = aId;
            Version = aVersion;
            PropertyDict = new Dictionary<string, IPropertySchema>();
            foreach (IPropertySchema vProperty in aProperties)
            {
                PropertyDict[vProperty.Name] = vProperty;
            }
        }

        public Type Type { get; private set; }
        public ushort Id { get; private set; }
        public byte Version { get; private set; }
        public IList<IPropertySchema> Properties { get; private set; }
        public IList<IInterfaceSchema> InterfaceSchemas { get; private set; }

        /// <summary>Property schemas by property name.</summary>
        public IDictionary<string, IPropertySchema> PropertyDict { get; private set; }

        public MetaModelContainer MetaModel { get; private set; }

        public virtual void SetMetaModel(MetaModelContainer aMetaModel)
        {
            MetaModel = aMetaModel;
        }
    }

    public class InterfaceSchema : IInterfaceSchema
    {
        protected InterfaceSchema(Type aType, IPropertySchema[] aProperties, ushort aId)
        {
            Type = aType;
            Id = aId;
            Properties = new PropertySchemaCollection(aProperties);
        }

        public Type Type { get; private set; }
        public ushort Id { get; private set; }
        public PropertySchemaCollection Properties { get; private set; }
    }

    public class PropertySchema : Elravo.ModelFramework.Schema.PropertySchema
    {
        public PropertySchema(PropertyInfo aClassProperty, PropertyInfo aInterfaceProperty, ushort aClassId, ushort aInterfaceId)
            : base(aClassProperty, aInterfaceProperty, aClassId, aInterfaceId)
        {
        }
    }
}

namespace Elravo.ModelFramework.MetaData
{
    /// <summary>The class schemas of all models, handed to each class schema.</summary>
    public class MetaModelContainer
    {
        internal MetaModelContainer(IDictionary<Type, IClassSchema> aClassSchemas)
        {
            ClassSchemas = aClassSchemas;
        }

        public IDictionary<Type, IClassSchema> ClassSchemas { get; private set; }
    }
}
