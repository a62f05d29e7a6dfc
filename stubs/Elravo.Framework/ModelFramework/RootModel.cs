// Replacement of the maker's framework, written from this project's callers.
using ZalreZo.Localization;
using ZalreZo.Manifests;

namespace Elravo.ModelFramework
{
    /// <summary>Entry to the application texts and the open project.</summary>
    public class RootModel
    {
        private static readonly RootModel sInstance = new RootModel();
        private ApplicationTextRepository mOwnTextRepository;

        public static RootModel Instance
        {
            get { return sInstance; }
        }

        /// <summary>Texts of the application manifest, or an own repository before one is loaded.</summary>
        public ApplicationTextRepository TextRepository
        {
            get { return ApplicationManifest.Instance?.TextRepository ?? mOwnTextRepository ?? (mOwnTextRepository = new ApplicationTextRepository()); }
        }

        /// <summary>The project root currently chained.</summary>
        public IProjectRoot CurrentProjectInterface
        {
            get { return ModelRepository.Instance.ProjectRoot as IProjectRoot; }
        }
    }
}
