/*
 * Sends every API request for the app's services. It joins a base address, taken from
 * SOLRONO_API_URL or a built-in default, with each path, and checks connectivity first. It logs
 * each request with its timing and wraps the JSON result or the error in a DataResponse. On a 401
 * it refreshes the access token through the token endpoint and resends the request up to
 * RetryCount times, raising session expiry if the 401 persists. The bearer header sits on one
 * shared HttpClient, so SetAuthorization, SetCachedAuthorization and RevokeAuthorization change it
 * for all later requests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Helpers;
using SolroNo.Models;
using Newtonsoft.Json;
using Prism.Ioc;
using Debug = SolroNo.Helpers.Debug;

namespace SolroNo.Services.Implementation
{
    public class HttpService : IHttpService
    {
        /// <summary>
        /// Paths are appended by plain string concatenation, so the slash between base and path
        /// must come from the base.
        /// </summary>
        private readonly string ApiUrl = Environment.GetEnvironmentVariable("SOLRONO_API_URL") ?? "https://goals-api.example/api/";
        /// <summary>
        /// Total sends allowed for a request that keeps getting 401. With 3, such a request is sent
        /// three times, with a token refresh after each 401.
        /// </summary>
        public int RetryCount { get; set; } = 3;
        /// <summary>
        /// One client for the whole service, so default headers such as Authorization apply to
        /// every request. The handler turns automatic redirects off, so a 3xx reaches SendAsync as
        /// a non-success status.
        /// </summary>
        private readonly HttpClient httpClient = new HttpClient(new Interceptor());
        private readonly JsonSerializer serializer = new JsonSerializer();

        /// <summary>
        /// Resolved on first use rather than at construction, so the container must be able to
        /// supply these services by the first request.
        /// </summary>
        private readonly Lazy<IPhoneService> _phoneService = new Lazy<IPhoneService>(() => Container.Resolve<IPhoneService>());
        private readonly Lazy<ISessionService> _sessionService = new Lazy<ISessionService>(() => Container.Resolve<ISessionService>());
        private readonly Lazy<IAuthService> _authService = new Lazy<IAuthService>(() => Container.Resolve<IAuthService>());

        IPhoneService PhoneService => _phoneService.Value;
        ISessionService SessionService => _sessionService.Value;
        IAuthService AuthService => _authService.Value;

        /// <summary>
        /// Needs a running PrismApplicationBase; it is only read through the lazy fields above.
        /// </summary>
        static Prism.Ioc.IContainerProvider Container => Prism.PrismApplicationBase.Current.Container;

        public Task<DataResponse<TResult>> GetAsync<TResult>(string path, CancellationToken cancellationToken)
        {
            return SendAsync<TResult>(HttpMethod.Get, path, null, cancellationToken);
        }

        /// <summary>
        /// A null command sends an empty body that still carries the JSON content type.
        /// </summary>
        public Task<DataResponse<TResult>> PostAsync<TResult>(string path, object command, CancellationToken cancellationToken)
        {
            var content = new StringContent(command == null ? string.Empty : JsonConvert.SerializeObject(command), Encoding.UTF8, "application/json");

            return PostAsync<TResult>(path, content, cancellationToken);
        }

        /// <summary>
        /// Sends the pairs form-encoded instead of as JSON; this is the overload the token refresh
        /// uses.
        /// </summary>
        public Task<DataResponse<TResult>> PostAsync<TResult>(string path, IDictionary<string, string> payload, CancellationToken cancellationToken)
        {
            var content = new FormUrlEncodedContent(payload);

            return PostAsync<TResult>(path, content, cancellationToken);
        }

        public Task<DataResponse<TResult>> PostAsync<TResult>(string path, HttpContent content, CancellationToken cancellationToken)
        {
            return SendAsync<TResult>(HttpMethod.Post, path, content, cancellationToken);
        }

        public Task<DataResponse<TResult>> PutAsync<TResult>(string path, object command, CancellationToken cancellationToken)
        {
            var content = new StringContent(command == null ? string.Empty : JsonConvert.SerializeObject(command), Encoding.UTF8, "application/json");

            return PutAsync<TResult>(path, content, cancellationToken);
        }

        public Task<DataResponse<TResult>> PutAsync<TResult>(string path, HttpContent content, CancellationToken cancellationToken)
        {
            return SendAsync<TResult>(HttpMethod.Put, path, content, cancellationToken);
        }

        /// <summary>
        /// Reads the whole body as bytes. Being offline, a non-success status (which
        /// GetByteArrayAsync reports by throwing) and any other exception all end in null.
        /// </summary>
        public async Task<byte[]> GetByteAsync<TResult>(string path, CancellationToken cancellationToken = default)
        {
            if (!PhoneService.HasInternet)
            {
                return null;
            }

            try
            {
                var requestUri = new Uri(ApiUrl + path);
                Debug.Log("Request {0}", path);
                var stopWatch = Stopwatch.StartNew();
               
                var result = await httpClient.GetByteArrayAsync(requestUri);

                stopWatch.Stop();
                Debug.Log("Response {0} ({1:F2}ms) \t {2} ", path, stopWatch.Elapsed.TotalMilliseconds, result);

                return result;

            }
            catch (Exception)
            {
                return null;
            }
            
        }
        /// <summary>
        /// Checks the status itself and returns the body as text only for a 2xx; offline, any other
        /// status or an exception gives null.
        /// </summary>
        public async Task<string> GetPDFStringAsync(string path, CancellationToken cancellationToken = default)
        {
            if (!PhoneService.HasInternet)
            {
                return null;
            }

            try
            {
                var requestUri = new Uri(ApiUrl + path);
                Debug.Log("Request {0}", path);
                var stopWatch = Stopwatch.StartNew();

                var response = await httpClient.GetAsync(requestUri, cancellationToken);
                stopWatch.Stop();
                Debug.Log("Response {0} ({1:F2}ms) \t {2} ", path, stopWatch.Elapsed.TotalMilliseconds, response);

                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();
                }

                return null;

            }
            catch (Exception)
            {
                return null;
            }

        }


        /// <summary>
        /// Core of every Get, Post and Put call. When offline it returns an error response without
        /// sending anything.
        /// </summary>
        async Task<DataResponse<TResult>> SendAsync<TResult>(HttpMethod method, string path, HttpContent content, CancellationToken cancellationToken)
        {
            if (!PhoneService.HasInternet)
            {
                return new DataResponse<TResult>
                {
                    ErrorMessage = "Not internet!"
                };
            }

            // Counts finished sends; the loop stops once it reaches RetryCount.
            var runCount = 0;
            // Declared outside the try so the catch block can still read the last response, if one
            // arrived.
            HttpResponseMessage response = null;

            try
            {
                // The body is read once, and each attempt sends a fresh copy of it.
                var body = content == null ? null : await content.ReadAsByteArrayAsync();

                do
                {
                    var requestUri = new Uri(ApiUrl + path);

                    HttpRequestMessage request = new HttpRequestMessage(method, requestUri);
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        // Copies the caller's content type, e.g. application/json or
                        // form-urlencoded, because the byte copy carries none of its own.
                        request.Content.Headers.ContentType = content.Headers.ContentType;
                    }
                    Debug.Log("Request {0}", path);
                    var stopWatch = Stopwatch.StartNew();
                    // Uses the shared client's current headers, so after a token refresh the next
                    // pass carries the new token.
                    response = await httpClient.SendAsync(request, cancellationToken);
                    stopWatch.Stop();
                    // Read for the log only; the token endpoint's body is logged as [redacted] so
                    // tokens are not written out.
                    var responseBody = await response.Content.ReadAsStringAsync();
                    Debug.Log("Response {0} ({1:F2}ms) \t {2} ", path, stopWatch.Elapsed.TotalMilliseconds, path == "connect/token" ? "[redacted]" : responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        return await Deserialize<TResult>(response);
                    }

                    // A 401 from the token endpoint itself is not met with another refresh.
                    if (response.StatusCode == HttpStatusCode.Unauthorized && path != "connect/token")
                    {
                        await RefreshAccessToken();
                    }

                    // Counted for any failed send, but only a 401 keeps the loop going; any other
                    // non-success status leaves after the first attempt.
                    runCount++;
                }
                while (response.StatusCode == HttpStatusCode.Unauthorized && runCount < RetryCount);

                // Reached for any non-success status once the loop ends; only a 401 that the
                // retries could not mend signals session expiry.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Also reached when no refresh token is stored, since RefreshAccessToken then
                    // leaves the header unchanged and every pass gets 401.
                    SessionService.InvokeSessionExpire();
                }

                // The server's ErrorDTO body gives the error message and key; a body without one
                // leaves the status's own reason.
                var error = await Deserialize<ErrorDTO>(response);

                return new DataResponse<TResult>
                {
                    ErrorMessage = error.Data?.Message ?? response.ReasonPhrase,
                    ErrorKey = error.Data?.Key,
                    IsUnauthorized = response.StatusCode == HttpStatusCode.Unauthorized
                };
            }
            catch (Exception ex)
            {
                // Cancellation, timeouts and connection failures return their own message without
                // reading any response.
                if (ex is TaskCanceledException || ex is HttpRequestException)
                {
                    //If the connection for some reason drops or timeout, imply handle the error
                    return new DataResponse<TResult>
                    {
                        ErrorMessage = ex.Message
                    };
                }

                // For other exceptions the body is re-read as an ErrorDTO to get a server error
                // message and key; when the exception came before any response arrived, its own
                // message is used.
                var fallbackModel = response == null ? new DataResponse<ErrorDTO>() : await Deserialize<ErrorDTO>(response);
                // Fallback order: first the JSON parse error when the body is not an ErrorDTO,
                // then the server's message, then the exception's own message.
                var errorMessage = fallbackModel.ErrorMessage ?? fallbackModel.Data?.Message ?? ex.Message;

                if (response?.Content != null)
                {
                    Debug.Log("{0} {1} failed, response: {2}", method.Method, path, await response.Content.ReadAsStringAsync());
                }

                return new DataResponse<TResult>
                {
                    ErrorMessage = errorMessage,
                    ErrorKey = fallbackModel.Data?.Key,
                    IsUnauthorized = response?.StatusCode == HttpStatusCode.Unauthorized
                };
            }
        }

        /// <summary>
        /// Turns a JSON parse failure into an error response instead of an exception; other
        /// exceptions still reach the caller's catch.
        /// </summary>
        async Task<DataResponse<T>> Deserialize<T>(HttpResponseMessage response)
        {
            try
            {
                var model = await JsonDeserialize<T>(response);

                return new DataResponse<T>()
                {
                    Data = model
                };
            }
            catch (JsonException exception)
            {
                return new DataResponse<T>()
                {
                    ErrorMessage = exception.Message
                };
            }
        }

        async Task<TModel> JsonDeserialize<TModel>(HttpResponseMessage response)
        {
            using (var stream = await response?.Content.ReadAsStreamAsync())
            using (var streamReader = new StreamReader(stream))
            using (var jsonReader = new JsonTextReader(streamReader))
            {
                return serializer.Deserialize<TModel>(jsonReader);
            }
        }


        /// <summary>
        /// The header is set before any await, so requests made right after see the new token.
        /// Storing the data through AuthService finishes after the method has returned.
        /// </summary>
        public async void SetAuthorization(AuthData authData)
        {
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(authData.TokenType, authData.AccessToken);

            await AuthService.CacheAuthData(authData);
        }

        /// <summary>
        /// An empty or missing stored token leaves the current header unchanged.
        /// </summary>
        public async void SetCachedAuthorization()
        {
            var accessToken = await AuthService.GetAccessToken();

            if (!string.IsNullOrEmpty(accessToken))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }
        }

        /// <summary>
        /// Without a stored refresh token nothing is sent and the header stays as it was.
        /// </summary>
        async Task RefreshAccessToken()
        {
            var refreshToken = await AuthService.GetRefreshToken();

            if (string.IsNullOrEmpty(refreshToken))
            {
                return;
            }

            // Sent as a standard OAuth refresh_token grant through the form-encoded PostAsync
            // overload.
            var data = new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" },
                { "refresh_token", refreshToken },
                { "client_id", "appClient" },
            };

            // Goes through SendAsync itself, which refreshes no further on a 401 from this endpoint.
            var response = await PostAsync<AuthData>("connect/token", data, default);

            if (response.IsSuccess)
            {
                // A failed refresh leaves the old header in place, and the caller's loop retries
                // with it.
                SetAuthorization(response.Data);
            }
        }

        /// <summary>
        /// Clears all default headers, not only Authorization.
        /// </summary>
        public void RevokeAuthorization()
        {
            httpClient.DefaultRequestHeaders.Clear();
        }

        /// <summary>
        /// Requests still in flight on the shared client end up as error responses from SendAsync,
        /// or as null from the byte and PDF readers.
        /// </summary>
        public void CancelAllRequests()
        {
            httpClient.CancelPendingRequests();
        }

        /// <summary>
        /// Passes each request unchanged to an HttpClientHandler with redirects turned off.
        /// </summary>
        class Interceptor : DelegatingHandler
        {
            public Interceptor() : base(new HttpClientHandler() { AllowAutoRedirect = false }) { }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
