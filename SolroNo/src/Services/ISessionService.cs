/*
 * Declares a method that destroys the session, InvokeSessionExpire, and the SessionExpireEvents
 * event that delivers SessionExpireArgs to subscribers.
 */
using System;

namespace SolroNo.Services
{
    public interface ISessionService
    {
        void DestroySession();
        void InvokeSessionExpire();
        event EventHandler<SessionExpireArgs> SessionExpireEvents;
    }
}
