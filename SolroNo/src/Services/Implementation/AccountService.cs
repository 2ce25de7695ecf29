/*
 * Wraps the user-account endpoints of the HTTP service and keeps two results, user details and
 * favorites, in the shared cache. Plain commands such as register, forgot or change password and
 * feedback go straight to httpService and return its DataResponse unchanged. GetUserDetails and
 * GetFavorites follow one pattern: a local function fetches and, on success, writes the cache.
 * forceRefresh skips the cache read; otherwise a cached value is returned and the network is used
 * only on a miss. UpdateDetails clears the user-details entry after a successful save, and the
 * static mappers flatten the favorites DTO into one list of Favorite items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;
using Newtonsoft.Json;
using SolroNo.Constants;

namespace SolroNo.Services.Implementation
{
    public class AccountService : IAccountService
    {
        private readonly IHttpService httpService;
        private readonly ICachingService cachingService;

        public AccountService(IHttpService httpService, ICachingService cachingService)
        {
            this.httpService = httpService;
            this.cachingService = cachingService;
        }

        /// <summary>
        /// The cancellation token is passed on to the HTTP call, so cancelling stops the request.
        /// </summary>
        public async Task<DataResponse<string>> Register(object command, CancellationToken cancellationToken)
        {
            var response = await httpService.PostAsync<string>("api/user/register", command, cancellationToken);
            return response;
        }

        public async Task<DataResponse<Core.Response>> ForgotPassword(object command, CancellationToken cancellationToken)
        {
            var response = await httpService.PostAsync<Core.Response>("api/user/forgotpassword", command, cancellationToken);
            return response;
        }

        public async Task<DataResponse<Core.Response>> ChangePassword(object command, CancellationToken cancellationToken)
        {
            var response = await httpService.PutAsync<Core.Response>("api/user/changepassword", command, cancellationToken);
            return response;
        }

        public async Task<DataResponse<User>> GetUserDetails(bool forceRefresh, CancellationToken cancellationToken)
        {
            var key = CacheKeys.UserDetails;
            // Fetches from the server and caches only the User payload, not the response wrapper.
            // A failed response is returned without touching the cache, so an earlier cached copy
            // survives.
            async Task<DataResponse<User>> getData()
            {
                var response = await httpService.GetAsync<User>("api/user/details", cancellationToken);
                if (response.IsSuccess)
                {
                    cachingService.Add(key, response.Data);
                }

                return response;
            }

            // A forced refresh skips the cache read but still overwrites the cache on success.
            if (forceRefresh)
                return await getData();

            var data = cachingService.Get<User>(key);
            // A cache hit is wrapped in a new DataResponse that holds only Data, so the other
            // fields keep their defaults.
            if (data != null)
                return new DataResponse<User> { Data = data };

            return await getData();
        }

        /// <summary>
        /// Posts the update; once it is saved the cached "UserDetails" is emptied, so a later
        /// non-forced GetUserDetails fetches the new copy.
        /// </summary>
        public async Task<DataResponse<bool>> UpdateDetails(object command, CancellationToken cancellationToken)
        {
            var response = await httpService.PostAsync<bool>("api/user/update", command, cancellationToken);
            // The cache is cleared only when the server returns true as Data. Any other result
            // leaves the old details cached.
            if (response.Data)
                cachingService.Empty(CacheKeys.UserDetails);
            return response;
        }


        /// <summary>
        /// Returns httpService's task directly without awaiting it, so nothing in this method runs
        /// after the post.
        /// </summary>
        public Task<DataResponse<Core.Response>> SendFeedback(object command, CancellationToken cancellationToken = default)
        {
            var task = httpService.PostAsync<Core.Response>("api/user/give_feedback", command, cancellationToken);
            return task;
        }

        public async Task<DataResponse<List<Favorite>>> GetFavorites(bool forceRefresh, CancellationToken cancellationToken = default)
        {
            string key = CacheKeys.GetFavorites;
            // Unlike GetUserDetails, this caches the whole DataResponse wrapper, and the cache
            // read below asks for the same wrapper type. Changing the type on one side means
            // changing it on the other.
            async Task<DataResponse<List<Favorite>>> request()
            {
                var resp = await httpService.GetAsync<FavoritesDTO>("api/user/get_favorites", cancellationToken);
                if (resp.IsSuccess)
                {
                    var favorites = resp.Data;

                    var dataCase = favorites.FavoriteCases;
                    var dataGoals = favorites.FavoriteGoals;
                    var dataMaturity = favorites.SavedMaturityScores;
                    // The initial capacity covers cases and goals only; the optional maturity
                    // entry may grow the list by one.
                    List<Favorite> items = new List<Favorite>(dataCase.Count + dataGoals.Count);


                    // The result order is fixed: at most one maturity entry first, then every
                    // case, then every goal. For example, 2 cases, 1 goal and present scores give
                    // 4 items, with the maturity entry at index 0.
                    if (dataMaturity != null)
                        items.Add(GetFavoriteFromMaturityScores(dataMaturity));

                    foreach (var item in dataCase)
                        items.Add(GetFavoriteFromCase(item));
                    foreach (var item in dataGoals)
                        items.Add(GetFavoriteFromGoal(item));

                    var result = new DataResponse<List<Favorite>>(items);
                    cachingService.Add(key, result);

                    return result;
                }

                // On failure the error fields are copied into a fresh response of the list type,
                // because the DTO-typed response cannot be returned as is. Nothing is cached in
                // this case.
                return new DataResponse<List<Favorite>>
                {
                    ErrorKey = resp.ErrorKey,
                    ErrorMessage = resp.ErrorMessage,
                    IsUnauthorized = resp.IsUnauthorized
                };
            }

            if (forceRefresh)
                return await request();

            var cached = cachingService.Get<DataResponse<List<Favorite>>>(key);
            if (cached != null)
                return cached;

            return await request();
        }

        /// <summary>
        /// Parses the case's Description and Description2 as JSON arrays of CaseContent, the same
        /// parsing CaseService applies to its case lists. IsFlagged becomes IsFavorite.
        /// </summary>
        internal static Favorite GetFavoriteFromCase(CaseStudiesDTO caseStudy)
        {
            return new Favorite(FavoriteType.Case)
            {
                Id = caseStudy.Id,
                GoalNumber = caseStudy.MainGoal,
                Company = caseStudy.Company,
                Color = caseStudy.Color,
                Tagline = caseStudy.Tagline,
                Goals = caseStudy.Goals,
                IsFavorite = caseStudy.IsFlagged,
                Segments = caseStudy.Segments,
                CaseContents1 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CaseContent>>(caseStudy.Description),
                CaseContents2 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CaseContent>>(caseStudy.Description2),
                IsGoalFlaggedAsHelpful = caseStudy.IsGoalFlaggedAsHelpful,
                PdfPath = caseStudy.PdfPath,
                IsRead = caseStudy.IsRead
            };
        }

        /// <summary>
        /// Maps a goal to a Goal-typed Favorite; IsFlaggedAsHelpful becomes IsFavorite.
        /// </summary>
        internal static Favorite GetFavoriteFromGoal(GoalsDTO goal)
        {
            return new Favorite(FavoriteType.Goal)
            {
                Id = goal.Id,
                GoalNumber = goal.GoalNo,
                Title = goal.Title,
                Color = goal.Color,
                IsFavorite = goal.IsFlaggedAsHelpful,
                Url = goal.Url
            };
        }

        /// <summary>
        /// Builds a single Maturity favorite for the whole list. It copies each DTO's area name,
        /// average, feedback and score into a MaturityScore, keeping the input order.
        /// </summary>
        internal static Favorite GetFavoriteFromMaturityScores(List<MaturityScoreDTO> maturityScores)
        {
            return new Favorite(FavoriteType.Maturity)
            {
                Score = maturityScores.Select(e => new MaturityScore
                {
                    AreaName = e.AreaName,
                    Average = e.Average,
                    Feedback = e.Feedback,
                    Score = e.Score
                }).ToList(),
            };
        }
    }
}
