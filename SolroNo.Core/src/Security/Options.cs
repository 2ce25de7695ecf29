namespace SolroNo.Core.Security
{
    /// <summary>
    /// Represents the encryption options
    /// </summary>
    public enum Options : short
    {
        /// <summary>
        /// The normal options
        /// </summary>
        V0 = 0,
        /// <summary>
        /// The improved options with better seed and salt sizes
        /// </summary>
        V1 = 1,
    }
}
