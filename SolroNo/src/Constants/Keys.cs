/*
 * Holds key strings; only UserData equals its field name, so other values cannot be inferred from
 * the identifiers.
 */
namespace SolroNo.Constants
{
    public static class Keys
    {
        public const string UserData = "UserData";
        public const string AccessToken = "access_token";
        public const string RefreshToken = "refresh_token";
        public const string ResetPasswordToken = "resetPassword_token";
        public const string Questionnaire = "questionnaire";
    }
}
