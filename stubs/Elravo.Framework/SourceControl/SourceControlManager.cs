// Plain stand-in for the maker's source control client: a run without a repository server has no working copy.
using System.Collections.Generic;

namespace Elravo.SourceControl.Shared
{
    public class SourceControlManager
    {
        private static readonly SourceControlManager sInstance = new SourceControlManager();

        public static SourceControlManager Instance
        {
            get { return sInstance; }
        }

        /// <summary>Working-copy state of the files in aDirectory, keyed by full path: none is under source control here.</summary>
        public Dictionary<string, ScmFileInformation> GetLocalFilesInDirectoryInformation(object aContext, string aDirectory)
        {
            return new Dictionary<string, ScmFileInformation>();
        }
    }

    public class ScmFileInformation
    {
        public ScmNodeKind NodeKind { get; set; }
        public ScmSchedule Schedule { get; set; }
        public string WorkingCopyFullFilename { get; set; }
    }

    public enum ScmNodeKind
    {
        None,
        File,
        Directory
    }

    public enum ScmSchedule
    {
        Normal,
        Add,
        Delete
    }
}
