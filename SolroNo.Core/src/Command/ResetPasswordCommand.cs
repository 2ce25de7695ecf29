using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using SolroNo.Core.Constants;

namespace SolroNo.Core.Command
{
    /// <summary>
    /// Password change or reset request; it carries a reset token, the old and new passwords and
    /// the user id, and nothing here checks them against Constant.MinimumPasswordLength.
    /// </summary>
    public class ResetPasswordCommand
    {
        /// <summary>
        /// Reset Password Token.
        /// </summary>
        [JsonProperty("rpt")]
        public string ResetPasswordToken { get; set; }

        /// <summary>
        /// Old password.
        /// </summary>
        [JsonProperty("op")]
        public string OldPassword { get; set; }

        /// <summary>
        /// New password.
        /// </summary>
        [JsonProperty("np")]
        public string NewPassword { get; set; }
        
        /// <summary>
        /// The User Id
        /// </summary>
        [JsonProperty("i")]
        public long UserId { get; set; }
    }

}
