/*
 * Declares quiz operations. Two reads, the questionnaire set and the result, take a forceRefresh
 * flag defaulting to false, and two writes take a plain object command and return a Response.
 */
using System;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;

namespace SolroNo.Services
{
    public interface IQuizService
    {
        public Task<DataResponse<QuestionnaireSet>> GetQuestionnaireSet(bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// SubmitAnswer and SubmitAnswers both take a plain object, so only the command passed in
        /// separates the single-answer call from the batch call.
        /// </summary>
        public Task<DataResponse<SolroNo.Core.Response>> SubmitAnswer(Object command, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<SolroNo.Core.Response>> SubmitAnswers(Object command, System.Threading.CancellationToken cancellationToken = default);
        public Task<DataResponse<UserQuestionnaire>> GetQuizResult(bool forceRefresh = false, System.Threading.CancellationToken cancellationToken = default);
    }
}
