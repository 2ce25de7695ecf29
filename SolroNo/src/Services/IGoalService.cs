/*
 * Declares goal operations. Two reads return goals, either the full list or one goal, each with a
 * forceRefresh flag defaulting to false. The writes take a plain object command and return a
 * DataResponse, and every call accepts an optional cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;

namespace SolroNo.Services
{
    public interface IGoalService
    {
        public Task<DataResponse<List<Goal>>> GetGoals(bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// A goal is selected by an int number, not by a long id as dilemmas are.
        /// </summary>
        public Task<DataResponse<Goal>> GetGoalByNumber(int number, bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> SubmitGoals(Object command, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// VisitGoal returns a Boolean payload, while the other writes return a Response.
        /// </summary>
        public Task<DataResponse<Boolean>> VisitGoal(Object command, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> FlagAsHelpful(Object command, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> SaveGoal(Object command, System.Threading.CancellationToken cancellationToken = default);

        public Task<DataResponse<SolroNo.Core.Response>> DeleteFlaggedGoal(Object command, System.Threading.CancellationToken cancellationToken = default);
    }
}
