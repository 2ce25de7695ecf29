/*
 * Declares case operations. There are two list reads, each with a forceRefresh flag defaulting to
 * false, and four command-based writes that save, delete and log cases. Each returns a
 * DataResponse and accepts an optional cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;

namespace SolroNo.Services
{
    public interface ICaseService
    {
        public Task<DataResponse<List<Case>>> GetCaseList(bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> SaveCase(Object command, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<List<Case>>> GetSavedCases(bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> DeleteSavedCase(Object command, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> LogCase(Object command, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// LogCaseV2 takes a plain object command like LogCase, but it returns a Boolean payload
        /// instead of a Response.
        /// </summary>
        public Task<DataResponse<Boolean>> LogCaseV2(Object command, System.Threading.CancellationToken cancellationToken = default);
    }
}
