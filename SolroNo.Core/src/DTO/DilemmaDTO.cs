/*
 * One dilemma choice with its description, an integer score under "c", and whether it is selected
 * under "s".
 */
using Newtonsoft.Json;

namespace SolroNo.Core.DTO
{
    public class DilemmaDTO
    {
        [JsonProperty("i")]
        public int Id { get; set; }

        [JsonProperty("d")]
        public string Description { get; set; }

        [JsonProperty("c")]
        public int Score { get; set; }

        [JsonProperty("s")]
        public bool IsSelected { get; set; }
    }
}
