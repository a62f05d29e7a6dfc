using System.Security.Cryptography;

namespace ZalreZo.StaticUtils
{
    public static class CryptoUtils
    {
        /// <summary>
        /// Checks an RSA (SHA1) signature of aData with the public key aKey. Throws on an invalid key or missing data.
        /// </summary>
        public static bool RsaVerifyBytes(byte[] aData, byte[] aSignature, RSAParameters aKey)
        {
            using (var lRsa = new RSACryptoServiceProvider())
            {
                lRsa.ImportParameters(aKey);
                // Hashes aData with SHA1 and returns false on a mismatching signature; the
                // provider is disposed after this single check.
                return lRsa.VerifyData(aData, "SHA1", aSignature);
            }
        }
    }
}
