/*
 * Loads the questionnaire and the user's quiz result over HTTP, keeping successful responses in a
 * cache under fixed keys so that later calls can skip the network, and posts single or batched
 * answers. Reads check the cache first unless forceRefresh is set. Failed responses are returned
 * but never cached, so the next call retries the request.
 */
using System.Threading;
using System.Threading.Tasks;
using SolroNo.Core;
using SolroNo.Models;
using SolroNo.Constants;

namespace SolroNo.Services.Implementation
{
    public class QuizService : IQuizService
    {
        private IHttpService httpService;
        private ICachingService cachingService;

        public QuizService(IHttpService httpService, ICachingService cachingService)
        {
            this.httpService = httpService;
            this.cachingService = cachingService;
        }

        public async Task<DataResponse<QuestionnaireSet>> GetQuestionnaireSet(bool forceRefresh,
            CancellationToken cancellationToken)
        {
            DataResponse<QuestionnaireSet> ret;
            if (forceRefresh)
            {
                ret = await GetAndCacheQuestionnaire(cancellationToken);
            }
            else
            {
                ret = cachingService.Get<DataResponse<QuestionnaireSet>>(CacheKeys.Questionnaire);
                // A cached entry is returned as is, with no expiry check here. Only forceRefresh
                // or emptying the cache brings fresh data.
                if (ret != null) return ret;

                ret = await GetAndCacheQuestionnaire(cancellationToken);
            }

            return ret;

            // This local function captures httpService and cachingService from the instance. It is
            // called from both branches, so a forced refresh also overwrites the cached copy when
            // it succeeds.
            async Task<DataResponse<QuestionnaireSet>> GetAndCacheQuestionnaire(CancellationToken token)
            {
                var result =
                    await httpService.GetAsync<QuestionnaireSet>("api/questionnaire/getQuestionSet", token);

                if (result.IsSuccess) cachingService.Add(CacheKeys.Questionnaire, result);

                return result;
            }
        }

        public async Task<DataResponse<UserQuestionnaire>> GetQuizResult(bool forceRefresh,
            CancellationToken cancellationToken = default)
        {
            if (forceRefresh) return await GetAndCacheResult();
            var result = cachingService.Get<DataResponse<UserQuestionnaire>>(CacheKeys.QuizResult);
            if (result != null) return result;
            return await GetAndCacheResult();
        }

        /// <summary>
        /// Posting does not touch the cache, so GetQuizResult keeps returning the earlier cached
        /// result until it is called with forceRefresh or the cache is emptied.
        /// </summary>
        public async Task<DataResponse<Response>> SubmitAnswer(object command, CancellationToken cancellationToken)
        {
            return await httpService.PostAsync<Response>("api/questionnaire/submit_answer", command);
        }

        public async Task<DataResponse<Response>> SubmitAnswers(object command,
            CancellationToken cancellationToken = default)
        {
            return await httpService.PostAsync<Response>("api/questionnaire/submit_answers", command);
        }

        private async Task<DataResponse<UserQuestionnaire>> GetAndCacheResult()
        {
            var result = await httpService.GetAsync<UserQuestionnaire>("api/user/get_answers");
            if (result.IsSuccess) cachingService.Add(CacheKeys.QuizResult, result);
            return result;
        }
    }
}
