/*
 * Loads maturity areas and score lists from the API behind the cache, posts answers and score
 * saves, and keeps a locally generated GUID token in the cache. It also compares a score list with
 * the one saved as a maturity favorite. Areas are cached under CacheKeys.GetMaturity once each
 * area's Questions are copied into MaturityQuestion objects, and scores under CacheKeys.GetScore.
 * GetScore caches one list whatever token it is given, so a list cached for one token is returned
 * for another unless forceRefresh is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;
using SolroNo.Core;
using SolroNo.Constants;

namespace SolroNo.Services.Implementation
{
    public class MaturityService : IMaturityService
    {
        private readonly IHttpService httpService;
        private readonly ICachingService cachingService;
        private readonly IAccountService accountService;

        public MaturityService(IHttpService httpService, ICachingService cachingService, IAccountService accountService)
        {
            this.httpService = httpService;
            this.cachingService = cachingService;
            this.accountService = accountService;

        }

        public async Task<DataResponse<List<MaturityArea>>> GetAreas(bool forceRefresh = false, CancellationToken cancellationToken = default)
        {
            async Task<DataResponse<List<MaturityArea>>> getAreasFromApi()
            {
                var result = await httpService.GetAsync<List<MaturityArea>>("api/maturity/areas", cancellationToken);

                if (result.IsSuccess)
                {
                    foreach (var area in result.Data)
                    {
                        // Builds new MaturityQuestion objects from Id, Question and Points,
                        // replacing whatever MaturityQuestions held before.
                        area.MaturityQuestions = area.Questions.Select(e => new MaturityQuestion
                        {
                            Id = e.Id,
                            Question = e.Question,
                            Points = e.Points
                        }).ToList();
                    }
                    cachingService.Add(CacheKeys.GetMaturity, result.Data);
                }

                return result;
            };

            if (forceRefresh)
            {
                return await getAreasFromApi();
            }

            var fromCache = cachingService.Get<List<MaturityArea>>(CacheKeys.GetMaturity);

            if (fromCache != null)
            {
                return new DataResponse<List<MaturityArea>>
                {
                    Data = fromCache
                };
            }

            return await getAreasFromApi();
        }

        public async Task<DataResponse<Response>> Answer(object command, CancellationToken cancellationToken)
        {
            return await httpService.PostAsync<Response>("api/maturity/answer", command, cancellationToken);
        }

        public async Task<DataResponse<List<MaturityScore>>> GetScore(string token, bool forceRefresh = false, CancellationToken cancellationToken = default)
        {
            async Task<DataResponse<List<MaturityScore>>> getScoreFromApi()
            {
                var apiUrl = "api/maturity/score";

                // The token is appended as is. A GUID from GenerateAndSaveToken has only hex
                // digits and hyphens, giving "api/maturity/score?token=" followed by its 36
                // characters.
                if (!string.IsNullOrEmpty(token))
                {
                    apiUrl += "?token=" + token;
                }

                var result = await httpService.GetAsync<List<MaturityScore>>(apiUrl, cancellationToken);

                if (result.IsSuccess)
                {
                    // Stored under one key for every token, so the cache holds only the last list
                    // fetched.
                    cachingService.Add(CacheKeys.GetScore, result.Data);
                }

                return result;
            };

            if (forceRefresh)
            {
                return await getScoreFromApi();
            }

            var fromCache = cachingService.Get<List<MaturityScore>>(CacheKeys.GetScore);

            if (fromCache != null)
            {
                return new DataResponse<List<MaturityScore>>
                {
                    Data = fromCache
                };
            }

            return await getScoreFromApi();
        }

        public async Task<DataResponse<Response>> SaveScore(object command, CancellationToken cancellationToken = default)
        {
            return await httpService.PostAsync<Response>("api/maturity/savescore", command, cancellationToken);
        }

        /// <summary>
        /// Each call makes a new GUID and replaces the one in the cache, which GetSavedToken reads
        /// back.
        /// </summary>
        public string GenerateAndSaveToken()
        {
            var guid = System.Guid.NewGuid().ToString();

            cachingService.Add(CacheKeys.GuidScore, guid);

            return guid;
        }

        public string GetSavedToken()
        {
            return cachingService.Get<string>(CacheKeys.GuidScore);
        }

        public async Task<DataResponse<Response>> UnsaveScore(CancellationToken cancellationToken = default)
        {
            // The cast picks the object overload, which sends an empty JSON body. A bare null
            // would match the dictionary and HttpContent overloads too and not compile.
            return await httpService.PostAsync<Response>("api/maturity/unsavescore", (object)null, cancellationToken);
        }

        /// <summary>
        /// Reads favorites without forcing a refresh and takes the Score list of the last favorite
        /// whose Type is Maturity. It compares that list with the given one position by position.
        /// No favorites, no maturity favorite, or an empty saved list give false. For example,
        /// scores 2,3,4 against saved 2,3,4 give true, and against saved 2,5,4 give false at the
        /// second entry.
        /// </summary>
        public async Task<bool> IsSaved(List<MaturityScore> maturityScore, CancellationToken cancellationToken)
        {
            var favorites = (await accountService.GetFavorites(false, cancellationToken)).Data;
            var serverScore = new List<MaturityScore>();

            if (favorites == null)
            {
                return false;
            }
            
            foreach(var favorite in favorites)
            {
                if (favorite.Type == FavoriteType.Maturity)
                {
                    serverScore = favorite.Score;
                }
            }
            if (!serverScore.Any())
            {
                return false;
            }
            for (var i = 0; i < maturityScore.Count; i++)
            {
                if(maturityScore[i].Score != serverScore[i].Score)
                {
                    return false;
                }
            }
            return true;
           
        }

        /// <summary>
        /// Returns the PDF body as text, or null when offline or when the request fails.
        /// </summary>
        public async Task<string> GetMaturityPDF(CancellationToken cancellationToken = default)
        {
            return await httpService.GetPDFStringAsync("api/maturity/pdf", cancellationToken);
        }

    }
}
