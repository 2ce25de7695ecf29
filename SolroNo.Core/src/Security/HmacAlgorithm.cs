namespace SolroNo.Core.Security
{
    /// <summary>
    /// Represents the SHA algorithm.
    /// </summary>
    public enum HmacAlgorithm : short
    {
        /// <summary>
        /// The default SHA1 algorithm
        /// </summary>
        SHA1 = 0,
        /// <summary>
        /// The more secure SHA256 algorithm
        /// </summary>
        SHA256 = 1,
    }
}
