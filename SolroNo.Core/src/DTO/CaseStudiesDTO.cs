/*
 * Serialized case study: company and text fields, image, PDF path and color, a main goal with its
 * title, related goal and segment ids, and three booleans for flagged, helpful-goal and read
 * state.
 */
using Newtonsoft.Json;

namespace SolroNo.Core.DTO
{
    public class CaseStudiesDTO
    {
        [JsonProperty("i")]
        public long Id { get; set; }

        [JsonProperty("c")]
        public string Company { get; set; }

        [JsonProperty("t")]
        public string Tagline { get; set; }

        [JsonProperty("d")]
        public string Description { get; set; }

        [JsonProperty("d2")]
        public string Description2 { get; set; }

        [JsonProperty("im")]
        public string ImageName { get; set; }

        [JsonProperty("pp")]
        public string PdfPath { get; set; }

        [JsonProperty("cl")]
        public string Color { get; set; }

        [JsonProperty("mg")]
        public int MainGoal { get; set; }

        [JsonProperty("gt")]
        public string GoalTitle { get; set; }

        /// <summary>
        /// Goals and Segments serialize as JSON arrays under "g" and "s"; a null array serializes
        /// as null, not as an empty array.
        /// </summary>
        [JsonProperty("g")]
        public int[] Goals { get; set; }

        [JsonProperty("s")]
        public int[] Segments { get; set; }

        /// <summary>
        /// The three flags default to false when not set.
        /// </summary>
        [JsonProperty("if")]
        public bool IsFlagged { get; set; }

        [JsonProperty("ih")]
        public bool IsGoalFlaggedAsHelpful { get; set; }

        [JsonProperty("ir")]
        public bool IsRead { get; set; }

    }
}
