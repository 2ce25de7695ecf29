/*
 * Request body carrying one free-text feedback string under the JSON key "t", with no validation
 * attributes applied.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using SolroNo.Core.Constants;

namespace SolroNo.Core.Command
{
    public class FeedbackCommand
    {
        /// <summary>
        /// The feedback text.
        /// </summary>
        [JsonProperty("t")]
        public string Text { get; set; }
    }

}
