/*
 * Shared constants: a minimum password length, and under LoginData a set of string keys that name
 * login and device values.
 */
using System;

namespace SolroNo.Core.Constants
{
    public sealed class Constant
    {
        // Put all your application-wide constant in this class

        /// <summary>
        /// The minimum password length.
        /// </summary>
        public const int MinimumPasswordLength = 8;
    }

    public class LoginData
    {
        /// <summary>
        /// Each key's string equals its constant name, except SettingsIdentity, which starts
        /// lowercase, and ErrorKey, which uses "error_key".
        /// </summary>
        public const string DeviceToken = "DeviceToken";
        public const string DeviceType = "DeviceType";
        public const string UserAgent = "UserAgent";
        public const string Version = "Version";
        public const string OSVersion = "OSVersion";
        public const string Model = "Model";
        public const string Build = "Build";
        public const string Manufacturer = "Manufacturer";
        public const string FBAccessToken = "FBAccessToken";
        public const string ResetPasswordToken = "ResetPasswordToken";
        public const string SettingsIdentity = "settingsIdentity";

        public const string ErrorKey = "error_key";

    }

}
