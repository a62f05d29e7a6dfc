namespace SelviRex.Client
{
    /// <summary>
    /// How the editor is connected to the SelviRex server.
    /// </summary>
    public enum AwsMode
    {
        /// <summary>no server connection: the editor works on its own</summary>
        Offline,
        /// <summary>the editor works fully online with the server</summary>
        FullOnline,
        /// <summary>the editor runs as the server itself</summary>
        SERVER
    }
}
