namespace SolroNo.Core.Security
{
    /// <summary>
    /// Represents the algorithm used in key derivation
    /// </summary>
    public enum Pbkdf2Prf : short
    {
        /// <summary>
        /// The default SHA1
        /// </summary>
        SHA1 = 0,
    }
}
