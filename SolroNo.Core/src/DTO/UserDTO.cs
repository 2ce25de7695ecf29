using Newtonsoft.Json;

namespace SolroNo.Core.DTO
{
    /// <summary>
    /// A serialization object that represents a user (and its device) for a particular device type only.
    /// </summary>
    public class UserDTO
    {
        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty("i")]
        public long Id { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        [JsonProperty("e")]
        public string Email { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("n")]
        public string Name { get; set; }

        /// <summary>
        /// CompanyName
        /// </summary>
        [JsonProperty("c")]
        public string CompanyName { get; set; }

        /// <summary>
        /// Designation
        /// </summary>
        [JsonProperty("d")]
        public string Designation { get; set; }

        /// <summary>
        /// IsCertified
        /// </summary>
        [JsonProperty("ic")]
        public bool IsCertified { get; set; }

        /// <summary>
        /// HasQuizTaken
        /// </summary>
        [JsonProperty("qt")]
        public bool HasQuizTaken { get; set; }

        /// <summary>
        /// IsCasesVisited
        /// </summary>
        [JsonProperty("cv")]
        public bool IsCasesVisited { get; set; }
    }
}
