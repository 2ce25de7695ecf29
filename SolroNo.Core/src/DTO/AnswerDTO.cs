/*
 * Holds one answer option of a questionnaire, serialized by Newtonsoft.Json under short JSON keys
 * that differ from the C# property names.
 */
using Newtonsoft.Json;

namespace SolroNo.Core.DTO
{
    public class AnswerDTO
    {
        [JsonProperty("i")]
        public long Id { get; set; }

        [JsonProperty("is_a")]
        public bool IsActive { get; set; }

        [JsonProperty("so")]
        public int SortOrder { get; set; }

        [JsonProperty("is_cor")]
        public bool IsCorrect { get; set; }

        [JsonProperty("ans")]
        public string AnswerOption { get; set; }

        [JsonProperty("qi")]
        public long QuestionnaireId { get; set; }
    }
}
