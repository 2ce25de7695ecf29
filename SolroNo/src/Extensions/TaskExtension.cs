/*
 * Starts a task without awaiting it at the call site. Any exception goes to the optional handler,
 * or is dropped when no handler is given.
 */
using System;
using System.Threading.Tasks;

namespace SolroNo.Extensions
{
    public static class TaskExtension
    {
        public static async void FireAndForget(this Task task, Action<Exception> exceptionHandler = null)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                exceptionHandler?.Invoke(ex);
            }
        }
    }
}
