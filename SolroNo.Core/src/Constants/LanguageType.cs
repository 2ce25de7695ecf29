namespace SolroNo.Core.Constants
{
    /// <summary>
    /// An language type.
    /// </summary>
    public enum LanguageType : short
    {
        /// <summary>
        /// English
        /// </summary>
        English = 0,
        /// <summary>
        /// Danish
        /// </summary>
        Danish = 1,
        /// <summary>
        /// None
        /// </summary>
        None = 2
    }
}
