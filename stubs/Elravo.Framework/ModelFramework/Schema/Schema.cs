// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Elravo.ModelFramework.Schema
{
    /// <summary>Marker of the model contracts (IC* interfaces).</summary>
    public interface IContract
    {
    }

    public interface IQueryableModel
    {
    }

    public interface IQueryable
    {
    }

    public interface IPropertySchema
    {
        string Name { get; }
        ushort Id { get; }
        ushort InterfaceId { get; }
        ushort ClassId { get; }
        PropertyInfo PropertyInfo { get; }
        PropertyInfo ClassPropertyInfo { get; }
    }

    public interface IInterfaceSchema
    {
        Type Type { get; }
        ushort Id { get; }

        /// <summary>Property schemas by property id; null for an unknown id.</summary>
        PropertySchemaCollection Properties { get; }
    }

    public interface IClassSchema
    {
        Type Type { get; }
        ushort Id { get; }
        byte Version { get; }
        IList<IPropertySchema> Properties { get; }
        IList<IInterfaceSchema> InterfaceSchemas { get; }
    }

    /// <summary>Schema of one contract property as a model class implements it.</summary>
    public class PropertySchema : IPropertySchema
    {
        protected PropertySchema(PropertyInfo aClassProperty, PropertyInfo aInterfaceProperty, ushort aClassId, ushort aInterfaceId)
        {
            ClassPropertyInfo = aClassProperty ?? aInterfaceProperty;
            PropertyInfo = aInterfaceProperty;
            ClassId = aClassId;
            InterfaceId = aInterfaceId;
            PropertyIdAttribute vId = (PropertyIdAttribute)Attribute.GetCustomAttribute(aInterfaceProperty, typeof(PropertyIdAttribute));
            Id = vId == null ? (ushort)0 : vId.Id;
        }

        public string Name
        {
            get { return PropertyInfo.Name; }
        }

        public ushort Id { get; private set; }
        public ushort InterfaceId { get; private set; }
        public ushort ClassId { get; private set; }
        public PropertyInfo PropertyInfo { get; private set; }
        public PropertyInfo ClassPropertyInfo { get; private set; }

        public override string ToString()
        {
            return InterfaceId + "." + Id + " " + Name;
        }
    }

    /// <summary>Property schemas indexed by property id.</summary>
    public sealed class PropertySchemaCollection : IEnumerable<PropertySchema>
    {
        private readonly Dictionary<int, PropertySchema> mById = new Dictionary<int, PropertySchema>();

        internal PropertySchemaCollection(IEnumerable<IPropertySchema> aProperties)
        {
            foreach (PropertySchema vProperty in aProperties.OfType<PropertySchema>())
            {
                mById[vProperty.Id] = vProperty;
            }
        }

        public PropertySchema this[int aPropertyId]
        {
            get { return mById.TryGetValue(aPropertyId, out PropertySchema vProperty) ? vProperty : null; }
        }

        public IEnumerator<PropertySchema> GetEnumerator()
        {
            return mById.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ClassIdAttribute : Attribute
    {
        public ClassIdAttribute(ushort aId)
        {
            Id = aId;
        }

        public ushort Id { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class InterfaceIdAttribute : Attribute
    {
        public InterfaceIdAttribute(ushort aId)
        {
            Id = aId;
        }

        public ushort Id { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PropertyIdAttribute : Attribute
    {
        public PropertyIdAttribute(ushort aId)
        {
            Id = aId;
        }

        public ushort Id { get; private set; }
    }

    public static class SchemaManager
    {
        /// <summary>Property key of the schema serializer: interface id in the high word.</summary>
        public static uint MakePropertyId(ushort aInterfaceId, int aPropertyId)
        {
            return (uint)(aInterfaceId << 16 | (ushort)aPropertyId);
        }

        public static uint MakePropertyId(ushort aPropertyId, ushort aInterfaceId)
        {
            return MakePropertyId(aInterfaceId, (int)aPropertyId);
        }
    }
}
