/*
 * Reads goals from the API with a cache in front and posts goal actions straight to the API.
 * Before caching, each goal's Targets and Facts JSON strings are parsed into TargetList and
 * FactList. The full list is cached under CacheKeys.GetGoals and each single goal under its own
 * numbered key, so refreshing one leaves the other as it was. Reads return cached data unless
 * forceRefresh is set or nothing is cached.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using SolroNo.Core;
using SolroNo.Models;
using SolroNo.Constants;


namespace SolroNo.Services.Implementation
{
    public class GoalService : IGoalService
    {
        private readonly IHttpService httpService;
        private readonly ICachingService cachingService;

        public GoalService(IHttpService httpService, ICachingService cachingService)
        {
            this.httpService = httpService;
            this.cachingService = cachingService;

        }

        public async Task<DataResponse<List<Goal>>> GetGoals(bool forceRefresh, CancellationToken cancellationToken = default)
        {
            // Only a successful response is parsed and cached; a failed one is returned unchanged,
            // leaving any earlier cached list in place.
            async Task<DataResponse<List<Goal>>> GetGoalsFromApi()
            {
                var result = await httpService.GetAsync<List<Goal>>("api/goals/getgoals", cancellationToken);

                if (result.IsSuccess)
                {
                    // We deserialize the Goals TargetList and Facts, which we get as strings, so that we can display them better on the frontend.
                    foreach (var goal in result.Data)
                    {
                        // Each goal is filled in place, so the cached objects carry both the raw
                        // strings and the parsed lists.
                        goal.TargetList = JsonConvert.DeserializeObject<List<Goal.Target>>(goal.Targets);
                        goal.FactList = JsonConvert.DeserializeObject<List<Goal.Fact>>(goal.Facts);
                    }
                    cachingService.Add(CacheKeys.GetGoals, result.Data);
                }

                return result;
            };

            if (forceRefresh)
            {
                return await GetGoalsFromApi();
            }

            var fromCache = cachingService.Get<List<Goal>>(CacheKeys.GetGoals);

            if (fromCache != null)
            {
                return new DataResponse<List<Goal>>
                {
                    Data = fromCache
                };
            }

            return await GetGoalsFromApi();
        }

        /// <summary>
        /// Each goal is cached separately under its own key, e.g. number 7 uses "GoalNumber7".
        /// </summary>
        public async Task<DataResponse<Goal>> GetGoalByNumber(int number, bool forceRefresh, CancellationToken cancellationToken)
        {
            // Built once and used for both the cache read and the cache write, so a goal fetched
            // from the API is stored under the same key that is later looked up.
            var key = CacheKeys.GoalNumber + number.ToString();
            
            async Task<DataResponse<Goal>> GetGoalFromAPI()
            {
                // Builds the query string with proper escaping, giving "id=7" for number 7.
                NameValueCollection query = HttpUtility.ParseQueryString(string.Empty);
                query["id"] = number.ToString();

                var result = await httpService.GetAsync<Goal>($"api/goals/getgoal?{query}");
               
                if (result.IsSuccess)
                {
                    // We deserialize the Goals Targets and Facts, which we get as strings, so that we can display them better on the frontend.
                    Goal goalFromApi = result.Data;
                    // goalFromApi is the same object as result.Data, so both the returned and the
                    // cached goal carry the parsed lists.
                    goalFromApi.TargetList = JsonConvert.DeserializeObject<List<Goal.Target>>(goalFromApi.Targets);
                    goalFromApi.FactList = JsonConvert.DeserializeObject<List<Goal.Fact>>(goalFromApi.Facts);
                    cachingService.Add(key, result.Data);
                }
                

                return result;
            }
            ;

            if (forceRefresh)
            {
                return await GetGoalFromAPI();
            }

            var fromCache = cachingService.Get<Goal>(key);

            // Any non-null cached goal skips the API call.
            if (fromCache != null)
            {
                return new DataResponse<Goal>(fromCache);
            }

            return await GetGoalFromAPI();
            
        }

        /// <summary>
        /// This and the action methods below post the command as JSON and return the server's reply
        /// without touching the cache. Cached goals keep their old state until a forced refresh.
        /// </summary>
        public Task<DataResponse<Response>> SubmitGoals(object command, CancellationToken cancellationToken)
        {
            return httpService.PostAsync<Response>("api/goals/submit_goals", command, cancellationToken);
        }

        public async Task<DataResponse<bool>> VisitGoal(object command, CancellationToken cancellationToken = default)
        {
            return await httpService.PostAsync<bool>("api/goals/visit_goal", command, cancellationToken);
        }

        public Task<DataResponse<Response>> FlagAsHelpful(object command, CancellationToken cancellationToken = default)
        {
            return httpService.PostAsync<Response>("api/goals/helpful_goal", command, cancellationToken);
        }

        public Task<DataResponse<Response>> SaveGoal(object command, CancellationToken cancellationToken = default)
        {
            return httpService.PostAsync<Response>("api/goals/flag_goal", command, cancellationToken);
        }

        public Task<DataResponse<Response>> DeleteFlaggedGoal(object command, CancellationToken cancellationToken = default)
        {
            return httpService.PostAsync<Response>("api/goals/delete_flagged_goal", command, cancellationToken);
        }
        
    }
   
}
