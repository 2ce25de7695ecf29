/*
 * Fetches the dilemma subjects from the API with a cache in front, posts single dilemma
 * selections, and replays locally saved selections to the server. GetSubjects, SaveDilemmaAnswered
 * and SubmitDilemmasAnswered all share the CacheKeys.GetDilemmas entry. Answers saved with
 * SaveDilemmaAnswered are what SubmitDilemmasAnswered walks, until a successful API fetch in
 * GetSubjects overwrites them.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SolroNo.Core.Command;
using SolroNo.Core.DTO;
using SolroNo.Models;
using SolroNo.Constants;

namespace SolroNo.Services.Implementation
{
    public class DilemmaService : IDilemmaService
    {
        private readonly IHttpService httpService;

        private readonly ICachingService cachingService;

        public DilemmaService(IHttpService httpService, ICachingService cachingService)
        {
            this.httpService = httpService;
            this.cachingService = cachingService;
        }

        public async Task<DataResponse<List<DilemmaSubject>>> GetSubjects(bool forceRefresh, CancellationToken cancellationToken)
        {
            // Shared by the forced path and the cache-miss path. Only a successful response
            // replaces the cached list, so a failed call leaves earlier data in place.
            async Task<DataResponse<List<DilemmaSubject>>> getSubjectsFromApi()
            {
                var result = await httpService.GetAsync<List<DilemmaSubject>>("api/dilemma/subjects", cancellationToken);

                if (result.IsSuccess)
                {
                    // Yeah these are really subjects with dilemmas in them actually,
                    cachingService.Add(CacheKeys.GetDilemmas, result.Data);
                }

                return result;
            };

            if (forceRefresh)
            {
                return await getSubjectsFromApi();
            }

            var fromCache = cachingService.Get<List<DilemmaSubject>>(CacheKeys.GetDilemmas);

            // Any non-null cached value is returned with no error message and without a server
            // call.
            if (fromCache != null)
            {
                return new DataResponse<List<DilemmaSubject>>
                {
                    Data = fromCache
                };
            }

            return await getSubjectsFromApi();
        }
   
        /// <summary>
        /// Wraps the id in an IdCommand and reads the server's reply as the full subject list.
        /// </summary>
        public async Task<DataResponse<List<DilemmaSubject>>> SelectDilemma(long dilemmaId, CancellationToken cancellationToken = default)
        {
            var command = new IdCommand()
            {
                Id = dilemmaId
            };

            return await httpService.PostAsync<List<DilemmaSubject>>("api/dilemma/select", command, cancellationToken);
        }

        /// <summary>
        /// Overwrites the entry GetSubjects reads, so a later non-forced GetSubjects returns these
        /// subjects with their local IsSelected flags.
        /// </summary>
        public void SaveDilemmaAnswered(List<DilemmaSubject> dilemmaSubjects) 
        {
            cachingService.Add(CacheKeys.GetDilemmas, dilemmaSubjects);
        }

        /// <summary>
        /// Does nothing when no subjects are cached. Otherwise it posts one select request per
        /// selected dilemma, awaiting each before the next.
        /// </summary>
        public async void SubmitDilemmasAnswered() 
        {
            var cachedSubjects = cachingService.Get<List<DilemmaSubject>>(CacheKeys.GetDilemmas);

            if (cachedSubjects == null)
                return;

            foreach (var subject in cachedSubjects)
            {
                foreach (DilemmaDTO dilemma in subject.Dilemmas)
                {
                    if (dilemma.IsSelected)
                    {
                        await SelectDilemma(dilemma.Id);
                    }
             
                }
            }
        }
    }
}
