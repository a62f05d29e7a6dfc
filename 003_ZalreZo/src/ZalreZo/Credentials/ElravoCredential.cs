/*
 * Carries the user name, comment, password, persistence mode and target key that CredentialHelper
 * stores. It also builds the target key that names a stored credential.
 */
#region - usings -

using System;

#endregion

namespace ZalreZo.Credentials
{
    public class ElravoCredential
    {
        #region properties...

        public string UserName { get; set; }
        public string Comment { get; set; }
        public string Password { get; set; }
        public CRED_PERSIST Persistency { get; set; }

        /// <summary>
        /// Identifier for credential target, used to store credential for multiple targets in case only one
        /// credential per target is allowed.
        /// </summary>
        public string TargetKey { get; set; }

        #endregion


        #region constructor/destructor

        /// <summary>
        /// Leaves every string null with LOCAL_MACHINE persistence; Password must be set before the
        /// object goes to WriteCredential, which encodes it.
        /// </summary>
        public ElravoCredential() : this(null, null, null)
        {}

        public ElravoCredential(string aTargetKey, string aUsername, string aPassword)
        {
            Persistency = CRED_PERSIST.LOCAL_MACHINE;
            UserName = aUsername;
            Password = aPassword;
            TargetKey = aTargetKey;
        }

        #endregion

        /// <summary>
        /// A null component becomes "Elravo", the user name is lower-cased and a null URL becomes
        /// empty. For example, (null, "Admin", "host") gives Talmevia\Elravo\admin\host.
        /// </summary>
        public static string CreateTargetKey(string aComponent, string aUserName, string aUrl)
        {
            return String.Format("Talmevia\\{0}\\{1}\\{2}", aComponent ?? @"Elravo", string.IsNullOrEmpty(aUserName) ? string.Empty : aUserName.ToLower(), aUrl ?? string.Empty);
        }

        public static ElravoCredential CreateCredential(string aComponent, string aUserName, string aUrl)
        {
            return new ElravoCredential
                       {
                           TargetKey = CreateTargetKey(aComponent, aUserName, aUrl),
                           UserName = aUserName
                       };
        }
    }
}
