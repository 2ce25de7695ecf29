/*
 * Posts one log entry of a given type and reference id to the API and reports only whether the
 * call succeeded, discarding the server's reply.
 */
using System;
using System.Threading.Tasks;
using SolroNo.Core;
using SolroNo.Core.Command;

namespace SolroNo.Services.Implementation
{
    public class LogService : ILogService
    {
        private readonly IHttpService httpService;
        public LogService(IHttpService httpService)
        {
            this.httpService = httpService;
        }
        public async Task<bool> Log(Core.Constants.LogType type, long referenceId)
        {
            var command = new AddLogCommand()
            {
                Type = type,
                ReferenceId = referenceId
            };

            var result = await httpService.PostAsync<Response<bool>>("api/log/add", command);

            return result.IsSuccess;
        }
    }
}
