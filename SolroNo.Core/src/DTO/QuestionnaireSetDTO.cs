/*
 * Named set of questionnaire questions with a title and remarks, serializing its QuestionnaireDTO
 * list under "q_l".
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using SolroNo.Core.Constants;
using SolroNo.Core.Command;
using System.ComponentModel.DataAnnotations;

namespace SolroNo.Core.DTO
{
    /// <summary>
    /// UserQuestionnaireDTO also uses the key "q_l" for a different list type, so that key alone
    /// does not identify the payload.
    /// </summary>
    public class QuestionnaireSetDTO
    {
        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty("i")]
        public long Id { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        [JsonProperty("t")]
        public string Title { get; set; }

        /// <summary>
        /// Remarks
        /// </summary>
        [JsonProperty("r")]
        public string Remarks { get; set; }

        /// <summary>
        /// Collection of Question
        /// </summary>
        [JsonProperty("q_l")]
        public List<QuestionnaireDTO> Questions { get; set; }

    }
}
