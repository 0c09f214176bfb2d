// Stand-in for the host program's Box.Utilities library: encryption of data kept on disk.
namespace Box.Utilities
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Encrypts strings for the current user
    /// </summary>
    public static class Cryptographer
    {
        /// <summary>
        /// Encrypts a string
        /// </summary>
        /// <param name="plainText">The text</param>
        /// <returns>The encrypted text in Base64</returns>
        public static string Encrypt(string plainText)
        {
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Decrypts a string made by <see cref="Encrypt"/>
        /// </summary>
        /// <param name="encryptedText">The encrypted text in Base64</param>
        /// <returns>The text</returns>
        public static string Decrypt(string encryptedText)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), null, DataProtectionScope.CurrentUser));
        }
    }
}
