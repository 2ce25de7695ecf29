/*
 * Exposes phone state as properties: internet availability, version and build strings, and a
 * settable asynchronous back-button handler.
 */
using System;
using System.Threading.Tasks;

namespace SolroNo.Services
{
    public interface IPhoneService
    {
        bool HasInternet { get; }
        Func<Task<bool>> OnBackButtonPress { get; set; }
        String VersionString { get; }
        String BuildString { get; }

    }
}
