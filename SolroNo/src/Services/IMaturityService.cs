/*
 * Declares maturity operations. They read areas and scores, submit answers, save and unsave a
 * score, manage a token and fetch the PDF. The token methods are synchronous and return strings,
 * while the rest are asynchronous with optional cancellation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;

namespace SolroNo.Services
{
    public interface IMaturityService
    {
        public Task<DataResponse<List<MaturityArea>>> GetAreas(bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// The token comes before forceRefresh, so a positional call such as GetScore(true) does
        /// not compile. To force a refresh, name the argument: GetScore(forceRefresh: true).
        /// </summary>
        public Task<DataResponse<List<MaturityScore>>> GetScore(String token = null, bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Both Answer and SaveScore default their command to null, so each can be called with no
        /// arguments.
        /// </summary>
        public Task<DataResponse<SolroNo.Core.Response>> Answer(Object command = null, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> SaveScore(Object command = null, System.Threading.CancellationToken cancellationToken = default);
        public String GenerateAndSaveToken();
        public String GetSavedToken();
        public Task<DataResponse<SolroNo.Core.Response>> UnsaveScore(System.Threading.CancellationToken cancellationToken = default);
        public Task<bool> IsSaved(List<MaturityScore> maturityScore, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the export contract, which returns bytes, this returns the PDF as a string.
        /// </summary>
        public Task<String> GetMaturityPDF(System.Threading.CancellationToken cancellationToken = default);
    }
}
