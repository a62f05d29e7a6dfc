namespace ZalreZo.Bootstrapping
{
    /// <summary>
    /// Entry point of an application named in the application manifest.
    /// </summary>
    public interface IApplicationRunner
    {
        /// <summary>
        /// Runs the application; the launcher calls it once, between Setup and TearDown.
        /// </summary>
        void RunApplication();
    }
}
