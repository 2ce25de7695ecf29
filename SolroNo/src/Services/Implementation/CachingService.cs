/*
 * Thin wrapper over MonkeyCache's SQLite Barrel. It sets the store's application id and purges
 * expired entries once, when constructed.
 */
using System;
using MonkeyCache.SQLite;

namespace SolroNo.Services.Implementation
{
    public class CachingService : ICachingService
    {
        public CachingService()
        {
            // ApplicationId has to be set before Barrel.Current is first used, because it names
            // the storage location.
            Barrel.ApplicationId = "SolroNo";
            Barrel.Current.EmptyExpired();
        }

        public void Add<T>(string key, T content, TimeSpan? expiration)
        {
            // A null expiration makes the entry last 365 days.
            Barrel.Current.Add(key, content, expiration ?? TimeSpan.FromDays(365));
        }

        public void Empty(string key)
        {
            Barrel.Current.Empty(key);
        }

        public void EmptyAll()
        {
            Barrel.Current.EmptyAll();
        }

        public void EmptyExpired()
        {
            Barrel.Current.EmptyExpired();
        }

        public T Get<T>(string key)
        {
            return Barrel.Current.Get<T>(key);
        }
    }
}
