// Replacement of the maker's framework, written from this project's callers.
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Elravo.Tools.Licensing
{
    /// <summary>The vendor's public keys by name.</summary>
    public static class RsaKeyRing
    {
        /// <summary>Gets the public key aName. The vendor's keys are not part of this build, so no name is known.</summary>
        public static void GetPublicKey(string aName, ref RSAParameters aKey)
        {
            throw new KeyNotFoundException(string.Format("The key ring holds no public key '{0}': the vendor's keys are not part of this build.", aName));
        }
    }
}
