/*
 * Declares one asynchronous call that logs an event of a given LogType against a long reference id
 * and returns a bool.
 */
using System;
using System.Threading.Tasks;
using SolroNo.Core.Constants;
using SolroNo.Core.DTO;

namespace SolroNo.Services
{
    public interface ILogService
    {
        public Task<Boolean> Log(LogType type, long referenceId);
    }
}
