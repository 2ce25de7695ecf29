using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;
using Newtonsoft.Json;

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
            var key = "UserDetails";
            // Only a successful response is cached, so a failed fetch never overwrites a good
            // cached user.
            async Task<DataResponse<User>> getData()
            {
                var response = await httpService.GetAsync<User>("api/user/details", cancellationToken);
                if (response.IsSuccess)
                {
                    cachingService.Add(key, response.Data);
                }

                return response;
            }

            // forceRefresh skips the cache read but still writes a fresh result back to it.
            if (forceRefresh)
                return await getData();

            // A cached hit is returned as a DataResponse with only Data set, so the caller cannot
            // tell it came from the cache.
            var data = cachingService.Get<User>(key);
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
            if (response.Data)
                cachingService.Empty("UserDetails");
            return response;
        }


        public Task<DataResponse<Core.Response>> SendFeedback(object command, CancellationToken cancellationToken = default)
        {
            var task = httpService.PostAsync<Core.Response>("api/user/give_feedback", command, cancellationToken);
            return task;
        }

        public async Task<DataResponse<List<Favorite>>> GetFavorites(bool forceRefresh, CancellationToken cancellationToken = default)
        {
            string key = "GetFavorites";
            // Flattens the three favourite lists from the server into one list of Favorite items.
            async Task<DataResponse<List<Favorite>>> request()
            {
                var resp = await httpService.GetAsync<FavoritesDTO>("api/user/get_favorites", cancellationToken);
                if (resp.IsSuccess)
                {
                    var data1 = resp.Data;

                    var dataCase = data1.FavoriteCases;
                    var dataGoals = data1.FavoriteGoals;
                    var dataMaturity = data1.SavedMaturityScores;
                    // The capacity ignores the maturity entry, so the list may grow once; this
                    // only affects allocation, not the result.
                    List<Favorite> items = new List<Favorite>(dataCase.Count + dataGoals.Count);


                    // The maturity scores become a single Favorite placed first, ahead of cases
                    // and goals; when they are null, no maturity item is added.
                    if (dataMaturity != null)
                        items.Add(GetFavoriteFromMaturityScores(dataMaturity));

                    // FavoriteCases and FavoriteGoals are used without a null check, so the server
                    // must always send both lists, even when empty.
                    foreach (var item in dataCase)
                        items.Add(GetFavoriteFromCase(item));
                    foreach (var item in dataGoals)
                        items.Add(GetFavoriteFromGoal(item));

                    var result = new DataResponse<List<Favorite>>(items);
                    // The whole DataResponse wrapper is cached rather than just the list, which is
                    // why the cache read below uses the wrapper type.
                    cachingService.Add(key, result);

                    return result;
                }

                // On failure the error fields are copied into a new response and nothing is
                // cached.
                return new DataResponse<List<Favorite>>
                {
                    ErrorKey = resp.ErrorKey,
                    ErrorMessage = resp.ErrorMessage,
                    IsUnauthorized = resp.IsUnauthorized
                };
            }

            if (forceRefresh)
                return await request();

            var c = cachingService.Get<DataResponse<List<Favorite>>>(key);
            if (c != null)
                return c;

            return await request();
        }

        /// <summary>
        /// Description and Description2 hold JSON arrays of CaseContent, which are parsed here into
        /// the two content lists.
        /// </summary>
        internal static Favorite GetFavoriteFromCase(CaseStudiesDTO c)
        {
            return new Favorite(FavoriteType.Case)
            {
                Id = c.Id,
                GoalNumber = c.MainGoal,
                Company = c.Company,
                Color = c.Color,
                Tagline = c.Tagline,
                Goals = c.Goals,
                IsFavorite = c.IsFlagged,
                Segments = c.Segments,
                CaseContents1 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CaseContent>>(c.Description),
                CaseContents2 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CaseContent>>(c.Description2),
                IsGoalFlaggedAsHelpful = c.IsGoalFlaggedAsHelpful,
                PdfPath = c.PdfPath,
                IsRead = c.IsRead
            };
        }

        internal static Favorite GetFavoriteFromGoal(GoalsDTO g)
        {
            return new Favorite(FavoriteType.Goal)
            {
                Id = g.Id,
                GoalNumber = g.GoalNo,
                Title = g.Title,
                Color = g.Color,
                IsFavorite = g.IsFlaggedAsHelpful,
                Url = g.Url
            };
        }

        /// <summary>
        /// All saved maturity areas are collected into the Score list of one Favorite.
        /// </summary>
        internal static Favorite GetFavoriteFromMaturityScores(List<MaturityScoreDTO> m)
        {
            return new Favorite(FavoriteType.Maturity)
            {
                Score = m.Select(e => new MaturityScore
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
