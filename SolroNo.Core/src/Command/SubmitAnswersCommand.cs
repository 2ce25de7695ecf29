using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    /// <summary>
    /// Quiz submission; each answer is only a true/false choice tied to a question id.
    /// </summary>
    public class SubmitAnswersCommand
    {
        /// <summary>
        /// Answers
        /// </summary>
        [JsonProperty("a")]
        public Answer[] Answers { get; set; }

        /// <summary>
        /// Whole-number score sent alongside the answers.
        /// </summary>
        [JsonProperty("s")]
        public int Score { get; set; }

        public class Answer
        {
            /// <summary>
            /// Questionnaire Id
            /// </summary>
            [JsonProperty("qi")]
            public long QuestionnaireId { get; set; }

            /// <summary>
            /// Selected True or False
            /// </summary>
            [JsonProperty("s_tf")]
            public bool SelectedTrueFalse { get; set; }
        }
    }
}
