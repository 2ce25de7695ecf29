/*
 * Request body naming one case study by its id, read from the JSON key "csi".
 */
using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    public class AddCaseStudieToIdeaBankCommand
    {
        /// <summary>
        /// CaseStudieId
        /// </summary>
        [JsonProperty("csi")]
        public long CaseStudieId { get; set; }
    }
}
