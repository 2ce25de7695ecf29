/*
 * Payload of favorite case studies, favorite goals and saved maturity scores.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SolroNo.Core.DTO
{
    public class FavoritesDTO
    {
        /// <summary>
        /// Only the case and goal lists start empty; SavedMaturityScores stays null until assigned.
        /// </summary>
        public FavoritesDTO ()
        {
            FavoriteCases = new List<CaseStudiesDTO>();
            FavoriteGoals = new List<GoalsDTO>();
        }
        [JsonProperty("c")]
        public List<CaseStudiesDTO> FavoriteCases { get; set; }
        [JsonProperty("g")]
        public List<GoalsDTO> FavoriteGoals { get; set; }
        [JsonProperty("m")]
        public List<MaturityScoreDTO> SavedMaturityScores { get; set; }
    }
}
