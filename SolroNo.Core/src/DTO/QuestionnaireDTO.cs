using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SolroNo.Core.DTO
{
    /// <summary>
    /// One quiz question. IsMultiple and IsTrueFalse select how it is answered, and only true/false
    /// questions are expected to fill Correct_TrueFalseAnswer.
    /// </summary>
    public class QuestionnaireDTO
    {
        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty("i")]
        public long Id { get; set; }

        /// <summary>
        /// IsActive
        /// </summary>
        [JsonProperty("is_a")]
        public bool IsActive { get; set; }

        /// <summary>
        /// SortOrder
        /// </summary>
        [JsonProperty("so")]
        public int SortOrder { get; set; }

        /// <summary>
        /// IsMultiple
        /// </summary>
        [JsonProperty("is_mul")]
        public bool IsMultiple { get; set; }

        /// <summary>
        /// IsTrueFalse
        /// </summary>
        [JsonProperty("is_tf")]
        public bool IsTrueFalse { get; set; }

        /// <summary>
        /// Correct_TrueFalseAnswer
        /// </summary>
        [JsonProperty("cor_ans")]
        public Nullable<bool> Correct_TrueFalseAnswer { get; set; }

        /// <summary>
        /// Question
        /// </summary>
        [JsonProperty("q")]
        public string Question { get; set; }

        /// <summary>
        /// CorrectAnswerExplanation
        /// </summary>
        [JsonProperty("cor_ex")]
        public string CorrectAnswerExplanation { get; set; }       

        /// <summary>
        /// Collection of Choices
        /// </summary>
        [JsonProperty("ch")]
        public List<AnswerDTO> Choices {get;set;}

    }
}
