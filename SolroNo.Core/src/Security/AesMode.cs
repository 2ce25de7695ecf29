namespace SolroNo.Core.Security
{
    /// <summary>
    /// Represents the AES modes
    /// </summary>
    public enum AesMode : short
    {
        /// <summary>
        /// The CTR
        /// </summary>
        CTR = 0,
        /// <summary>
        /// The CBC
        /// </summary>
        CBC = 1,
    }
}
