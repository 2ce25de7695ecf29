/*
 * Declares the account operations as a contract that callers depend on instead of a concrete
 * class. Each call is asynchronous, takes an optional cancellation token and wraps its payload in
 * a DataResponse. The write operations take their input as a plain object, so the compiler does
 * not check the shape of what is passed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;

namespace SolroNo.Services
{
    public interface IAccountService
    {
        public Task<DataResponse<string>> Register(Object command, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> ForgotPassword(Object command, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> ChangePassword(Object command, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The two read calls take a forceRefresh flag that defaults to false. The command-based
        /// write calls have no such flag.
        /// </summary>
        public Task<DataResponse<User>> GetUserDetails(bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<Boolean>> UpdateDetails(Object command, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> SendFeedback(Object command, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<List<Favorite>>> GetFavorites(bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);
    }
}
