// Replacement of the maker's framework, written from this project's callers (licence client settings).
namespace Elravo.Tools.Licensing.Nls
{
    /// <summary>Settings of the licence client.</summary>
    public static class NlsConnector
    {
        /// <summary>Major version the licences are looked up for.</summary>
        public static string MajorVersion { get; set; }

        /// <summary>Folder that holds the licence files.</summary>
        public static string LicenseFolder { get; set; }
    }
}
