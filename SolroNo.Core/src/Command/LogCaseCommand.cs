/*
 * Request body naming one case by id, read from the JSON key "ci".
 */
using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    public class LogCaseCommand
    {
        /// <summary>
        /// CaseId
        /// </summary>
        [JsonProperty("ci")]
        public long CaseId { get; set; }
    }
}
