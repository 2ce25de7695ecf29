namespace SolroNo.Core.Security
{
    /// <summary>
    /// Represents the encryption schema used to identify version so we can make it backward compatible.
    /// This is useful if in the future we need to upgrade our algorithm or encryption pattern
    /// </summary>
    public enum Schema : short
    {
        /// <summary>
        /// The first version of schema
        /// </summary>
        V0 = 0,
        /// <summary>
        /// The second version of schema using a new pattern.
        /// </summary>
        V1 = 1,
        /// <summary>
        /// The third version of schema using message authentication code signature. Therefore, reading is fast and safer than decrypting.
        /// </summary>
        V2 = 2,
        /// <summary>
        /// The 4th version of schema where we added a compression flag. It indicates whether or not we compress the JSON object.
        /// </summary>
        V3 = 3
    }
}
