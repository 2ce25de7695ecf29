// Stand-in for the Microsoft.AppCenter SDK (AppCenter, Analytics, Crashes), which is not available
// from the package registry here. The crash and analytics service is not rebuilt, so Start does
// nothing.
using System;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Entry point of the crash and analytics service.
    /// </summary>
    public static class AppCenter
    {
        /// <summary>
        /// Would start the given services; there is no service to report to here.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// The analytics service, named through typeof in AppCenter.Start.
    /// </summary>
    public class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// The crash reporting service, named through typeof in AppCenter.Start.
    /// </summary>
    public class Crashes
    {
    }
}
