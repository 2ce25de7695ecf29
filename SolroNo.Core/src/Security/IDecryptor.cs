namespace SolroNo.Core.Security
{
    /// <summary>
    /// A decryption facility that combines the best algorithm wiith key derivation and then put them all in the encrypted text.
    /// </summary>
    public interface IDecryptor
    {
        /// <summary>
        /// Decrypts the encrypted base64 string, and return the plain text with that was used originally to encrypt it.
        /// </summary>
        /// <param name="encryptedBase64">The previously encrypted plain and base64 encoded.</param>
        /// <param name="password">The same password that was used to encrypt the data.</param>
        /// <returns>Returns the plaintext. if the password is incorrect, the text maybe garbage.</returns>
        string Decrypt(string encryptedBase64, string password);
    }
}
