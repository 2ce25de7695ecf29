/*
 * Maturity area with a name and a description, nesting its MaturityQuestionDTO list under "q",
 * which stays null unless assigned.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SolroNo.Core.DTO
{
    public class MaturityAreaDTO
    {
        [JsonProperty("i")]
        public int Id { get; set; }

        [JsonProperty("n")]
        public string Name { get; set; }

        [JsonProperty("d")]
        public string Description { get; set; }

        [JsonProperty("q")]
        public List<MaturityQuestionDTO> Questions { get; set; }

    }
}
