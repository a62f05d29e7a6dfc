// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;

namespace Elravo.ModelFramework.SchemaSerialization.Versioning
{
    /// <summary>Stored shape of a class: its id, version and properties keyed by SchemaManager.MakePropertyId.</summary>
    public class ClassSchemaDescriptor
    {
        public ClassSchemaDescriptor(ushort aId, byte aVersion)
        {
            Id = aId;
            Version = aVersion;
            Properties = new Dictionary<uint, PropertySchemaDescriptor>();
        }

        public ushort Id { get; private set; }
        public byte Version { get; private set; }
        public IDictionary<uint, PropertySchemaDescriptor> Properties { get; private set; }
    }

    public class PropertySchemaDescriptor
    {
        public PropertySchemaDescriptor(ushort aId, ushort aInterfaceId, string aName, Type aType)
        {
            Id = aId;
            InterfaceId = aInterfaceId;
            Name = aName;
            Type = aType;
        }

        public ushort Id { get; private set; }
        public ushort InterfaceId { get; private set; }
        public string Name { get; private set; }
        public Type Type { get; private set; }
    }

    /// <summary>Upgrades a stored class shape by one version.</summary>
    public abstract class VersionConverter
    {
        protected VersionConverter(ushort aClassId, byte aVersion)
        {
            ClassId = aClassId;
            Version = aVersion;
        }

        public ushort ClassId { get; private set; }
        public byte Version { get; private set; }

        public abstract ClassSchemaDescriptor Upgrade(ClassSchemaDescriptor aDescriptor, Dictionary<PropertySchemaDescriptor, object> aProperties);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class VersionConverterBindingAttribute : Attribute
    {
        public VersionConverterBindingAttribute(Type aType, int aFromVersion)
            : this(aType, aFromVersion, null)
        {
        }

        public VersionConverterBindingAttribute(Type aType, int aFromVersion, object aArgument)
        {
            Type = aType;
            FromVersion = aFromVersion;
            Argument = aArgument;
        }

        public Type Type { get; private set; }
        public int FromVersion { get; private set; }
        public object Argument { get; private set; }
    }
}

namespace Elravo.ModelFramework.SchemaSerialization.Snapshot
{
    public class SnapshotWriterException : Exception
    {
        public SnapshotWriterException(string aFormat, params object[] aArgs)
            : base(aArgs == null || aArgs.Length == 0 ? aFormat : string.Format(aFormat, aArgs))
        {
        }
    }
}
