using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    /// <summary>
    /// Request identified only by the user's token.
    /// </summary>
    public class MaturitySaveScoreCommand
    {
        /// <summary>
        /// User Unique Token
        /// </summary>
        [JsonProperty("t")]
        public string Token { get; set; }
    }
}
