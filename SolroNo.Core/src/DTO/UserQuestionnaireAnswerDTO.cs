/*
 * One answered true/false question: the question text, the chosen value under "s_tf", and whether
 * it was correct under "ic"; "s_tf" matches the key in SubmitAnswersCommand.Answer.
 */
using Newtonsoft.Json;

namespace SolroNo.Core.DTO
{
    public class UserQuestionnaireAnswerDTO
    {
        /// <summary>
        /// Question
        /// </summary>
        [JsonProperty("q")]
        public string Question { get; set; }
        /// <summary>
        /// SelectedTrueFalse
        /// </summary>
        [JsonProperty("s_tf")]
        public bool SelectedTrueFalse { get; set; }
        /// <summary>
        /// Correct
        /// </summary>
        [JsonProperty("ic")]
        public bool IsCorrect { get; set; }
    }
}
