namespace SolroNo.Core.Security
{
    /// <summary>
    /// Represents the encryption algorithm
    /// </summary>
    public enum Algorithm : short
    {
        /// <summary>
        /// The AES
        /// </summary>
        AES = 0,
    }
}
