namespace ZalreZo.Credentials
{
    /// <summary>
    /// Win32 CRED_TYPE of a stored credential.
    /// </summary>
    public enum CRED_TYPE
    {
        /// <summary>
        /// Passed unchanged to the Win32 credential API, so the numbers must stay.
        /// </summary>
        GENERIC = 1
    }

    /// <summary>
    /// Win32 CRED_PERSIST: lifetime of a stored credential.
    /// </summary>
    public enum CRED_PERSIST
    {
        SESSION = 1,
        LOCAL_MACHINE = 2,
        ENTERPRISE = 3
    }
}
