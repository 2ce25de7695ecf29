/*
 * Performs password-grant token requests against the connect/token endpoint and keeps tokens in
 * the platform's secure storage through Xamarin.Essentials. Login, RegisterAuth and
 * VerifyVerificationCode differ only in the user name handling, client id and scopes they send.
 * Each one sets the token on httpService when its request succeeds. Storing tokens is a separate
 * step: callers pass the returned AuthData to CacheAuthData. The getters and IsLoggedIn read back
 * only what was stored there.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SolroNo.Models;
using Xamarin.Essentials;

namespace SolroNo.Services.Implementation
{
    public class AuthService : IAuthService
    {
        /// <summary>
        /// Secure-storage key names. Renaming one makes values already saved under the old name
        /// unreachable.
        /// </summary>
        const string KeyAccessToken = "access_token";
        const string KeyRefreshToken = "refresh_token";
        const string KeyExpiresInToken = "expires_in";
        const string KeyTokenType = "token_type";
        const string KeyResetPasswordToken = "resetPassword_token";

        private readonly IHttpService httpService;

        public AuthService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public Task<string> GetAccessToken()
        {
            return SecureStorage.GetAsync(KeyAccessToken);
        }

        public Task<string> GetRefreshToken()
        {
            return SecureStorage.GetAsync(KeyRefreshToken);
        }

        public Task<string> GetResetPasswordToken()
        {
            return SecureStorage.GetAsync(KeyResetPasswordToken);
        }

        /// <summary>
        /// Uses the register client and register scope. The user name is trimmed, but the password
        /// is sent exactly as given.
        /// </summary>
        public async Task<DataResponse<AuthData>> RegisterAuth(string name, string password, CancellationToken cancellationToken)
        {
            var dict = new Dictionary<string, string>
            {
                {"grant_type", "password"},
                {"username", name.Trim()},
                {"password", password},
                {"scope", "globalGoalsAPI globalGoalsAPI.register"},
                {"client_id", "registerClient"}
            };

            var response = await httpService.PostAsync<AuthData>("connect/token", dict);
            if (response.IsSuccess)
                httpService.SetAuthorization(response.Data);
            return response;
        }

        /// <summary>
        /// Returns true whenever a non-empty access token is stored. Expiry is not checked here.
        /// </summary>
        public async Task<bool> IsLoggedIn()
        {
            return string.IsNullOrEmpty(await GetAccessToken()) == false;
        }

        /// <summary>
        /// Sends the user's email and password untrimmed, under the forgot-password client and a
        /// write scope.
        /// </summary>
        public async Task<DataResponse<AuthData>> VerifyVerificationCode(User user, CancellationToken cancellationToken)
        {
            var dict = new Dictionary<string, string>
            {
                {"grant_type", "password"},
                {"username", user.Email},
                {"password", user.Password},
                {"scope", "globalGoalsAPI globalGoalsAPI.write"},
                {"client_id", "forgotPasswordClient"}
            };

            var response = await httpService.PostAsync<AuthData>("connect/token", dict);
            if (response.IsSuccess)
                httpService.SetAuthorization(response.Data);
            return response;
        }

        /// <summary>
        /// Only this request asks for offline_access, the OAuth scope under which the server may
        /// issue a refresh token. It is sent alongside the read and write scopes.
        /// </summary>
        public async Task<DataResponse<AuthData>> Login(string name, string password, CancellationToken cancellationToken)
        {
            var dict = new Dictionary<string, string>
            {
                {"grant_type", "password"},
                {"username", name.Trim()},
                {"password", password},
                {"scope", "globalGoalsAPI globalGoalsAPI.read globalGoalsAPI.write offline_access"},
                {"client_id", "appClient"}
            };

            var response = await httpService.PostAsync<AuthData>("connect/token", dict);
            if (response.IsSuccess)
                httpService.SetAuthorization(response.Data);
            return response;
        }

        /// <summary>
        /// Each token is written only when it is non-empty. A response without a refresh token
        /// therefore leaves any earlier stored refresh token in place.
        /// </summary>
        public async Task CacheAuthData(AuthData authData)
        {
            if (string.IsNullOrEmpty(authData.AccessToken) == false)
                await SecureStorage.SetAsync(KeyAccessToken, authData.AccessToken);

            if (string.IsNullOrEmpty(authData.RefreshToken) == false)
                await SecureStorage.SetAsync(KeyRefreshToken, authData.RefreshToken);

            if (string.IsNullOrEmpty(authData.ResetPasswordToken) == false)
                await SecureStorage.SetAsync(KeyResetPasswordToken, authData.ResetPasswordToken);
        }


    }
}
