// Replacement of the maker's framework, written from this project's callers.
using System;

namespace Elravo.ModelFramework.Serialization
{
    /// <summary>The situations in which models are written or read.</summary>
    public class ConverterContext
    {
        /// <summary>Project files (all spellings of the persistence context share one bit), run-time copies, snapshots.</summary>
        [Flags]
        public enum Contexts
        {
            None = 0,
            Project = 1,
            Persistence = Project,
            BusinessModelSave = Project,
            ElravoProjectLoaded = Project,
            PartitionConditionalPersist = Project,
            XmlSaveArtifact = Project,
            OutputUncompressedModel = Project,
            Runtime = 2,
            Snapshots = 4,
            All = Project | Runtime | Snapshots,
            SerializationContextFull = All,
            AllProject = All
        }
    }
}
