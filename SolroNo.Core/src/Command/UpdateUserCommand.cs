/*
 * Request body with the editable profile fields (email, name, company name and designation), each
 * a string bound to a one-letter JSON key.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using SolroNo.Core.Constants;

namespace SolroNo.Core.Command
{
    /// <summary>
    /// The keys "e", "n", "c" and "d" match the same fields of UserDTO, and any field missing from
    /// the JSON stays null.
    /// </summary>
    public class UpdateUserCommand
    {
        /// <summary>
        /// Email
        /// </summary>
        [JsonProperty("e")]
        public string Email { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("n")]
        public string Name { get; set; }

        /// <summary>
        /// CompanyName
        /// </summary>
        [JsonProperty("c")]
        public string CompanyName { get; set; }

        /// <summary>
        /// Designation
        /// </summary>
        [JsonProperty("d")]
        public string Designation { get; set; }       
    }
}
