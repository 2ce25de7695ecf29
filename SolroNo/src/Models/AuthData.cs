using Newtonsoft.Json;

namespace SolroNo.Models
{
    /// <summary>
    /// The token endpoint's reply; the JSON names are also the secure storage keys.
    /// </summary>
    public class AuthData
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }

        [JsonProperty("resetPassword_token")]
        public string ResetPasswordToken { get; set; }
    }
}
