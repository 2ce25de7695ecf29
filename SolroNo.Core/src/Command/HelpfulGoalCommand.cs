/*
 * Request body naming one goal by id under the JSON key "gi".
 */
using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    public class HelpfulGoalCommand
    {
        /// <summary>
        /// GoalId
        /// </summary>
        [JsonProperty("gi")]
        public long GoalId { get; set; }
    }
}
