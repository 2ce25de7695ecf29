/*
 * Declares one asynchronous call that submits a compass selection as a plain object command and
 * returns a Response inside a DataResponse.
 */
using System;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;

namespace SolroNo.Services
{
    public interface ICompassService
    {
        public Task<DataResponse<SolroNo.Core.Response>> SubmitCompassSelected(Object command, System.Threading.CancellationToken cancellationToken = default);
    }
}
