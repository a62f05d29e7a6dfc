namespace ZenreLio.Notes
{
    /// <summary>
    /// The settings an item keeps for itself when it is shown as a document section; an immutable value
    /// (models swap the whole object and share DefaultOwnSectionSettings while it equals the default).
    /// </summary>
    public sealed class OwnSectionSettings
    {
        /// <summary>
        /// Shared instance with the preview image disabled.
        /// </summary>
        public static readonly OwnSectionSettings DefaultOwnSectionSettings = new OwnSectionSettings(SectionPreviewImageMode.Disabled);

        private readonly SectionPreviewImageMode mPreviewImageMode;

        public OwnSectionSettings(SectionPreviewImageMode aPreviewImageMode)
        {
            mPreviewImageMode = aPreviewImageMode;
        }

        /// <summary>Where the section shows the item's preview image.</summary>
        public SectionPreviewImageMode PreviewImageMode
        {
            get { return mPreviewImageMode; }
        }

        /// <summary>
        /// Equality depends only on the preview image mode. The TextObject setter relies on this to
        /// swap in the shared default.
        /// </summary>
        public override bool Equals(object aOther)
        {
            OwnSectionSettings lOther = aOther as OwnSectionSettings;
            return lOther != null && lOther.mPreviewImageMode == mPreviewImageMode;
        }

        public override int GetHashCode()
        {
            // The hash is the enum's integer value, which stays consistent with Equals.
            return (int)mPreviewImageMode;
        }
    }
}
