/*
 * Ends a user session by clearing secure storage, the cache and HTTP state, and lets subscribers
 * learn of expiry through SessionExpireEvents. InvokeSessionExpire only raises the event and does
 * not itself call DestroySession.
 */
using System;
using Xamarin.Essentials;

namespace SolroNo.Services.Implementation
{
    public class SessionService : ISessionService
    {
        private readonly IHttpService httpService;
        private readonly ICachingService cachingService;

        public SessionService(IHttpService httpService, ICachingService cachingService)
        {
            this.httpService = httpService;
            this.cachingService = cachingService;
        }

        public event EventHandler<SessionExpireArgs> SessionExpireEvents;

        public void DestroySession()
        {
            // Remove tokens and credentials.
            SecureStorage.RemoveAll();
            // Empty stored cache.
            cachingService.EmptyAll();
            // Cancel any ongoing requests.
            httpService.CancelAllRequests();
            // Revoke authorization.
            httpService.RevokeAuthorization();
        }

        public void InvokeSessionExpire()
        {
            // When there are no subscribers, this call does nothing.
            SessionExpireEvents?.Invoke(this, new SessionExpireArgs());
        }
    }
}
