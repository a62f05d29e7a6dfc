using System;
using ZalreZo.Localization;

namespace Elravo.Localization
{
    /// <summary>
    /// Base of the readers that fill an <see cref="ApplicationTextRepository"/>.
    /// </summary>
    public abstract class TextRepositoryReader
    {
        /// <summary>
        /// Shared with the derived reader, which clears and fills it.
        /// </summary>
        protected readonly ApplicationTextRepository mRepository;

        protected TextRepositoryReader(ApplicationTextRepository aRepository)
        {
            mRepository = aRepository;
        }

        /// <summary>
        /// Keep the usage context of new texts.
        /// </summary>
        public bool PreserveContext { get; set; }

        /// <summary>
        /// Clears the repository and reads the languages and the list of text packages.
        /// </summary>
        public abstract void ParseDefinition();

        /// <summary>
        /// Reads the packages not read yet, up to priority aUpToPriority.
        /// </summary>
        public abstract void ReadPackages(int aUpToPriority);

        /// <summary>
        /// A text package file; packages sort by priority.
        /// </summary>
        protected class PackageEntry : IComparable<PackageEntry>
        {
            /// <summary>
            /// A single package file with its priority; Source is the full file name.
            /// </summary>
            public PackageEntry(string aSource, int aPriority)
            {
                Source = aSource;
                Priority = aPriority;
            }

            public string Source { get; private set; }

            public int Priority { get; private set; }

            public int CompareTo(PackageEntry aOther)
            {
                // Orders by priority only, so entries with equal priority compare as equal.
                return Priority.CompareTo(aOther.Priority);
            }
        }
    }
}
