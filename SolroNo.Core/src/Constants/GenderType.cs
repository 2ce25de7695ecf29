namespace SolroNo.Core.Constants
{
    /// <summary>
    /// An genderType.
    /// </summary>
    public enum GenderType : short
    {
        /// <summary>
        /// Unspecified
        /// </summary>
        Unspecified = 0,
        /// <summary>
        /// Male
        /// </summary>
        Male = 1,
        /// <summary>
        /// Female
        /// </summary>
        Female = 2
    }
}
