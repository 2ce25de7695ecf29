/*
 * Questionnaire result holding a double score and the list of per-question answers under "q_l";
 * the list is null unless assigned.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SolroNo.Core.DTO
{
    public class UserQuestionnaireDTO
    {
        /// <summary>
        /// Score
        /// </summary>
        [JsonProperty("sc")]
        public double Score { get; set; }

        /// <summary>
        /// List of Answers
        /// </summary>
        [JsonProperty("q_l")]
        public List<UserQuestionnaireAnswerDTO> UserQuestionaireAnswers { get; set; }
    }
}
