/*
 * Dilemma subject with a name, a description and a question, plus its list of DilemmaDTO choices
 * serialized under "s".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SolroNo.Core.DTO
{
    public class DilemmaSubjectDTO
    {
        [JsonProperty("i")]
        public int Id { get; set; }

        [JsonProperty("n")]
        public string Name { get; set; }

        [JsonProperty("d")]
        public string Description { get; set; }

        [JsonProperty("q")]
        public string Question { get; set; }

        /// <summary>
        /// Not initialized here, so the list is null until assigned.
        /// </summary>
        [JsonProperty("s")]
        public List<DilemmaDTO> Dilemmas { get; set; }
    }
}
