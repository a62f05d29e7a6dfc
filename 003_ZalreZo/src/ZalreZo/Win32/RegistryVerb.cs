namespace ZalreZo.Win32
{
    /// <summary>
    /// Shell verb of a file class: registry key name, display name and command line.
    /// </summary>
    public struct RegistryVerb
    {
        public string keyName;
        public string displayName;
        public string command;
    }
}
