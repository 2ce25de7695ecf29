/*
 * Declares authentication. Registering, logging in and verifying a code each return AuthData
 * inside a DataResponse. The token getters and IsLoggedIn return bare values, and CacheAuthData
 * accepts the AuthData those calls produce.
 */
using System;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;

namespace SolroNo.Services
{
    public interface IAuthService
    {
        public Task<DataResponse<AuthData>> RegisterAuth(string name, string password, System.Threading.CancellationToken cancellationToken = default);
        public Task<bool> IsLoggedIn();
        /// <summary>
        /// Verification takes a whole User, not a name and password.
        /// </summary>
        public Task<DataResponse<AuthData>> VerifyVerificationCode(User user, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<AuthData>> Login(string name, string password, System.Threading.CancellationToken cancellationToken = default);
        public Task<string> GetAccessToken();
        public Task<String> GetRefreshToken();
        public Task<String> GetResetPasswordToken();
        public Task CacheAuthData(AuthData authData);
    }
}
