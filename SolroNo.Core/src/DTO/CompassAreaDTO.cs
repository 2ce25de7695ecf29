/*
 * Serialized compass area with a title, a description, an integer SortNo and an image name, each
 * bound to a short JSON key.
 */
using Newtonsoft.Json;

namespace SolroNo.Core.DTO
{
    public class CompassAreaDTO
    {
        [JsonProperty("i")]
        public long Id { get; set; }
        [JsonProperty("t")]
        public string Title { get; set; }
        [JsonProperty("d")]
        public string Description { get; set; }
        [JsonProperty("s")]
        public int SortNo { get; set; }
        [JsonProperty("im")]
        public string ImageName { get; set; }
    }
}
