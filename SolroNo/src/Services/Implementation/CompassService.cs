/*
 * Sends the user's compass-area selection to the server in a single POST and hands back the
 * server's response.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SolroNo.Models;

namespace SolroNo.Services.Implementation
{
    public class CompassService : ICompassService
    {
        IHttpService httpService;

        public CompassService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        /// <summary>
        /// The response is returned as is; nothing is cached.
        /// </summary>
        public async Task<DataResponse<Core.Response>> SubmitCompassSelected(object command, CancellationToken cancellationToken)
        {
            var response = await httpService.PostAsync<Core.Response>("api/compass/submit_compassarea", command);
            return response;
        }
    }
}
