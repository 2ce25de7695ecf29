namespace SolroNo.Core.Security
{
    /// <summary>
    /// A encryption facility that combine the best algorithm wiith key derivation and than put them all in the encrypted text.
    /// </summary>
    public interface IEncryptor
    {
        /// <summary>
        /// Encrypts the specified plain text.
        /// </summary>
        /// <param name="plaintext">The plain text.</param>
        /// <param name="password">The password used in encryption.</param>
        /// <returns>
        /// Returns the plain text concatenated into one string and encrypted.
        /// </returns>        
        string Encrypt(string plaintext, string password);
    }
}
