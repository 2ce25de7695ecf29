/*
 * One maturity question with its text and the integer points it carries, under "p".
 */
using Newtonsoft.Json;

namespace SolroNo.Core.DTO
{
    public class MaturityQuestionDTO
    {
        [JsonProperty("i")]
        public int Id { get; set; }

        [JsonProperty("q")]
        public string Question { get; set; }

        [JsonProperty("p")]
        public int Points { get; set; }

    }
}
