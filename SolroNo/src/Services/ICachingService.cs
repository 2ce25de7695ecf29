/*
 * Declares a key-based cache with generic add and get, an optional per-entry expiration, and
 * clearing by key, by expiry or all at once.
 */
using System;

namespace SolroNo.Services
{
    public interface ICachingService
    {
        void EmptyAll();
        void EmptyExpired();
        void Empty(string key);
        void Add<T>(string key, T content, TimeSpan? expiration = null);
        T Get<T>(string key);
    }
}
