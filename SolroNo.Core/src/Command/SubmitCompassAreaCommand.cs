/*
 * Request body listing compass area ids as a JSON array under "cai"; if the key is absent, the
 * array stays null.
 */
using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    public class SubmitCompassAreaCommand
    {
        /// <summary>
        /// CompassAreaIds
        /// </summary>
        [JsonProperty("cai")]
        public long[] CompassAreaIds { get; set; }
    }
}
