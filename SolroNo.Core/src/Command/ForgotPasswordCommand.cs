/*
 * Request body holding only an email address, read from the JSON key "e".
 */
using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    public class ForgotPasswordCommand
    {
        /// <summary>
        /// Email
        /// </summary>
        [JsonProperty("e")]
        public string Email { get; set; }
    }
}
