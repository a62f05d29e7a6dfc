// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using Elravo.ModelFramework.VersionConversion;

namespace Elravo.ModelFramework.Serialization
{
    /// <summary>Stored form of one model: type key, version of its class when written, persistent id and property bag.</summary>
    public class StoredModel
    {
        public StoredModel(string aTypeKey, int aVersion, Guid aGuid, PropertyContainer aProperties)
        {
            TypeKey = aTypeKey;
            Version = aVersion;
            Guid = aGuid;
            Properties = aProperties ?? new PropertyContainer();
        }

        /// <summary>"0:Assembly:Namespace::Name".</summary>
        public string TypeKey { get; private set; }
        public int Version { get; private set; }
        public Guid Guid { get; private set; }
        public PropertyContainer Properties { get; private set; }

        /// <summary>Schema form only: property name -> SchemaManager.MakePropertyId(interface id, property id); such objects are upgraded by the [VersionConverterBinding] converters first.</summary>
        public Dictionary<string, uint> SchemaPropertyIds { get; set; }

        public override string ToString()
        {
            return TypeKey + " v" + Version + " " + Guid;
        }
    }
}

namespace Elravo.ModelFramework.Serialization.SnapshotSerializer
{
    /// <summary>A serialized model tree: the stored root followed by its owned models.</summary>
    public class SerializedModelInformation
    {
        public SerializedModelInformation(Guid aRoot, List<StoredModel> aModels, int aSaveFileVersion)
        {
            Root = aRoot;
            Models = aModels;
            SaveFileVersion = aSaveFileVersion;
        }

        public Guid Root { get; private set; }
        public List<StoredModel> Models { get; private set; }
        /// <summary>Format version of the writer (converters limit themselves with MaxFromSaveFileVersion).</summary>
        public int SaveFileVersion { get; private set; }
    }

    /// <summary>Marks a non-model class whose public properties are stored with the model holding it.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class SnapshotableAttribute : Attribute
    {
    }
}
