/*
 * Declares the HTTP layer that the other services' signatures mirror. It has GET, POST and PUT
 * calls generic in the result type, a raw-bytes GET, a PDF string GET, a settable retry count, and
 * methods to set, reuse or revoke authorization and to cancel outstanding requests.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using SolroNo.Core;
using SolroNo.Models;

namespace SolroNo.Services
{
    public interface IHttpService
    {
        // Properties
        int RetryCount {get; set;}

        // Methods
        Task<DataResponse<TResult>> GetAsync<TResult>(String path, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// TResult does not appear among the parameters, so C# cannot infer it and callers must
        /// name it explicitly, for example GetByteAsync&lt;object&gt;(path).
        /// </summary>
        Task<Byte[]> GetByteAsync<TResult>(String path, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The three PostAsync overloads differ only in the payload type. Passing a
        /// Dictionary&lt;string, string&gt; selects the IDictionary overload, not the object
        /// overload, because it is the more specific match.
        /// </summary>
        Task<DataResponse<TResult>> PostAsync<TResult>(String path, Object command, System.Threading.CancellationToken cancellationToken = default);
        Task<DataResponse<TResult>> PostAsync<TResult>(String path, IDictionary<String, String> payload, System.Threading.CancellationToken cancellationToken = default);
        Task<DataResponse<TResult>> PostAsync<TResult>(String path, HttpContent content, System.Threading.CancellationToken cancellationToken = default);
        Task<DataResponse<TResult>> PutAsync<TResult>(String path, Object command, System.Threading.CancellationToken cancellationToken = default);
        Task<DataResponse<TResult>> PutAsync<TResult>(String path, HttpContent content, System.Threading.CancellationToken cancellationToken = default);
        Task<String> GetPDFStringAsync(String path, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// SetCachedAuthorization takes no argument, while SetAuthorization takes the AuthData
        /// explicitly.
        /// </summary>
        void SetCachedAuthorization();
        void SetAuthorization(AuthData authData);
        void RevokeAuthorization();
        void CancelAllRequests();
    }
}
