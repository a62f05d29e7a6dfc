// Plain stand-in for the editor's connection to the SelviRex server: no server is part of this repository, so it reports Offline.
namespace SelviRex.Client
{
    /// <summary>
    /// The editor's connection to the SelviRex server. Without a connection it reports AwsMode.Offline.
    /// </summary>
    public class AwsConnector
    {
        #region fields (static)

        /// <summary>
        /// Created eagerly with the type. Mode is set only in the private constructor, so it stays
        /// Offline for the life of the process.
        /// </summary>
        private static readonly AwsConnector sInstance = new AwsConnector();

        #endregion

        private AwsConnector()
        {
            Mode = AwsMode.Offline;
        }

        #region properties

        public static AwsConnector Instance
        {
            get { return sInstance; }
        }

        public AwsMode Mode { get; private set; }

        #endregion
    }
}
