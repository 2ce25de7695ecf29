/*
 * Fetches case studies from the server, caches the full case list and the user's saved cases, and
 * forwards save, delete and logging commands. Both list methods use a local request function that
 * parses each case's JSON description fields, sets an excerpt and then caches the list.
 * forceRefresh skips the cache read, and a cache hit is returned as a new DataResponse carrying
 * only Data. The command methods return httpService's task directly without awaiting it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SolroNo.Models;
using SolroNo.Constants;

namespace SolroNo.Services.Implementation
{
    public class CaseService : ICaseService
    {
        private readonly IHttpService httpService;
        private readonly ICachingService cachingService;

        public CaseService(IHttpService httpService, ICachingService cachingService)
        {
            this.httpService = httpService;
            this.cachingService = cachingService;
        }

        public async Task<DataResponse<List<Case>>> GetCaseList(bool forceRefresh, CancellationToken cancellationToken)
        {
            var key = CacheKeys.GetCase;

            async Task<DataResponse<List<Case>>> request() 
            {
                var resp = await httpService.GetAsync<List<Case>>("api/case/getcases", cancellationToken);
                if (resp.IsSuccess)
                {
                    foreach (var item in resp.Data)
                    {
                        // Description and Description2 hold JSON arrays of CaseContent. They are
                        // parsed before caching, so cached cases already carry the parsed
                        // contents.
                        item.CaseContents1 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CaseContent>>(item.Description);
                        item.CaseContents2 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CaseContent>>(item.Description2);
                        // Excerpt is the first detail of the first content block. An empty
                        // CaseContents1 gives a null excerpt.
                        item.Excerpt = item.CaseContents1.FirstOrDefault()?.Details.FirstOrDefault();
                    }

                    // The explicit 365 days equals CachingService's default expiry.
                    cachingService.Add(key, resp.Data, TimeSpan.FromDays(365));
                }

                // A failed response is returned unchanged and nothing is cached.
                return resp;
            }

            if (forceRefresh) 
                return await request();

            var cached = cachingService.Get<List<Case>>(key);
            if (cached != null) 
                return new DataResponse<List<Case>> { Data = cached };

            return await request();
        }

        public Task<DataResponse<Core.Response>> SaveCase(object command, CancellationToken cancellationToken = default)
        {
            var request = httpService.PostAsync<Core.Response>("api/case/flag_case", command);
            return request;
        }

        public async Task<DataResponse<List<Case>>> GetSavedCases(bool forceRefresh, CancellationToken cancellationToken)
        {
            // Neither SaveCase nor DeleteSavedCase clears this key, so after either call only a
            // forced refresh brings in the server's current list.
            var key = CacheKeys.SavedCases;

            async Task<DataResponse<List<Case>>> request()
            {
                var resp = await httpService.GetAsync<List<Case>>("api/case/get_flagged_cases", cancellationToken);
                if (resp.IsSuccess)
                {
                    foreach (var item in resp.Data)
                    {
                        item.CaseContents1 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CaseContent>>(item.Description);
                        item.CaseContents2 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CaseContent>>(item.Description2);
                        item.Excerpt = item.CaseContents1.FirstOrDefault()?.Details.FirstOrDefault();
                    }

                    cachingService.Add(key, resp.Data);
                }

                return resp;
            }

            if (forceRefresh)
                return await request();

            var cached = cachingService.Get<List<Case>>(key);
            if (cached != null)
                return new DataResponse<List<Case>> { Data = cached };

            return await request();
        }

        public Task<DataResponse<Core.Response>> DeleteSavedCase(object command, CancellationToken cancellationToken = default)
        {
            var request = httpService.PostAsync<Core.Response>("api/case/delete_flagged_case", command);
            return request;
        }

        public Task<DataResponse<Core.Response>> LogCase(object command, CancellationToken cancellationToken = default)
        {
            var request = httpService.PostAsync<Core.Response>("api/case/log_case", command);
            return request;
        }

        /// <summary>
        /// Posts to the v2 endpoint and returns a bool result instead of the Core.Response that
        /// LogCase returns.
        /// </summary>
        public Task<DataResponse<bool>> LogCaseV2(object command, CancellationToken cancellationToken = default)
        {
            var request = httpService.PostAsync<bool>("api/case/log_case_v2", command);
            return request;
        }
    }
}
