/*
 * Request body naming a single case by id, bound from the JSON key "ci".
 */
using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    public class FlagCaseCommand
    {
        /// <summary>
        /// CaseId
        /// </summary>
        [JsonProperty("ci")]
        public long CaseId { get; set; }
    }
}
