/*
 * Generic request body carrying a single long id under the JSON key "i".
 */
using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    public class IdCommand
    {
        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty("i")]
        public long Id { get; set; }
    }
}
