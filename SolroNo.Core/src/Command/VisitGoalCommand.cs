/*
 * Request body listing goal ids as a JSON array under "gi", the same key HelpfulGoalCommand uses
 * for a single id.
 */
using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    public class VisitGoalCommand
    {
        /// <summary>
        /// GoalIds
        /// </summary>
        [JsonProperty("gi")]
        public long[] GoalIds { get; set; }
    }
}
