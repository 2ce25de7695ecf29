/*
 * Reports device state: HasInternet is true only for full internet access, which HttpService
 * checks before each request. The version strings come from Xamarin.Essentials AppInfo.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SolroNo.Services.Implementation
{
    public class PhoneService : IPhoneService
    {
        public bool HasInternet
        {
            get => Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        public Func<Task<bool>> OnBackButtonPress { get; set; }

        public string VersionString => Xamarin.Essentials.AppInfo.VersionString;
        public string BuildString => Xamarin.Essentials.AppInfo.BuildString;
    }
}
