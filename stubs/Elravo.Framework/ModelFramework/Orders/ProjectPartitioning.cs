// Replacement of the maker's framework, written from this project's callers.
using System.Collections.Generic;

namespace Elravo.ModelFramework.ProjectPartitioning
{
    /// <summary>A partition of the project: the ids of the business models it holds.</summary>
    public class ProjPartitionModel : BusinessModel
    {
        public ICollection<ulong> BusinessModels { get; } = new HashSet<ulong>();
    }

    /// <summary>A partition rooted at one model of the project tree.</summary>
    public class ProjPartitionTypeRestrictedModel : ProjPartitionModel
    {
        public ModelReference<BusinessModel> OdtRoot { get; set; } = new ModelReference<BusinessModel>();
    }

    public static class ProjPartitionHelper
    {
        /// <summary>The tree path ("Project/Folder/Root") of the partition's root model.</summary>
        public static string GetPartitionFullPath(ProjPartitionTypeRestrictedModel aPartition)
        {
            var names = new List<string>();
            for (HierarchicalModel m = aPartition?.OdtRoot.Model; m != null; m = m.Parent)
            {
                names.Insert(0, m.DisplayName);
            }
            return string.Join("/", names);
        }
    }
}
