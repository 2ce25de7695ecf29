/*
 * Serialized goal with titles, overview text, a link, a number, an image, a color, targets and
 * facts, plus IsFlaggedAsHelpful and IsFavorite booleans.
 */
using Newtonsoft.Json;

namespace SolroNo.Core.DTO
{
    public class GoalsDTO
    {
        [JsonProperty("i")]
        public long Id { get; set; }

        [JsonProperty("t")]
        public string Title { get; set; }

        [JsonProperty("st")]
        public string Subtitle { get; set; }

        [JsonProperty("d")]
        public string Overview { get; set; }

        [JsonProperty("u")]
        public string Url { get; set; }

        /// <summary>
        /// GoalNo goes out under "s" and Overview under "d", so the keys do not follow the property
        /// names.
        /// </summary>
        [JsonProperty("s")]
        public int GoalNo { get; set; }

        [JsonProperty("im")]
        public string ImageName { get; set; }

        [JsonProperty("c")]
        public string Color { get; set; }

        [JsonProperty("tr")]
        public string Targets { get; set; }

        [JsonProperty("fc")]
        public string Facts { get; set; }

        [JsonProperty("ih")]
        public bool IsFlaggedAsHelpful { get; set; }

        /// <summary>
        /// The key "if" means IsFavorite here but IsFlagged in CaseStudiesDTO, so the same key is
        /// read differently for each type.
        /// </summary>
        [JsonProperty("if")]
        public bool IsFavorite { get; set; }

    }
}
