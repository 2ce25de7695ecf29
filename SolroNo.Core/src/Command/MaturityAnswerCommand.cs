using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    /// <summary>
    /// Submits the chosen maturity question ids; duplicates are not prevented here.
    /// </summary>
    public class MaturityAnswerCommand
    {
        /// <summary>
        /// QuestionIds
        /// </summary>
        [JsonProperty("a")]
        public int[] QuestionIds { get; set; }

        /// <summary>
        /// User Unique Token
        /// </summary>
        [JsonProperty("t")]
        public string Token { get; set; }

    }
}
