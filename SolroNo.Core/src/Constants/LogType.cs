namespace SolroNo.Core.Constants
{
    /// <summary>
    /// Stored as a short; the numbers are part of the contract, so keep Goal at 0 and Case at 1.
    /// </summary>
    public enum LogType : short
    {
        /// <summary>
        /// Goal
        /// </summary>
        Goal = 0,
        /// <summary>
        /// Case
        /// </summary>
        Case = 1
    }
}
