/*
 * Per-area maturity result: area name, integer score, double average and a feedback string, each
 * under a one-letter key.
 */
using Newtonsoft.Json;

namespace SolroNo.Core.DTO
{
    public class MaturityScoreDTO
    {
        [JsonProperty("n")]
        public string AreaName { get; set; }

        [JsonProperty("s")]
        public int Score { get; set; }

        [JsonProperty("a")]
        public double Average { get; set; }

        [JsonProperty("f")]
        public string Feedback { get; set; }
    }
}
