// Stand-in for the MonkeyCache library's IBarrel (not available from the package registry here).
// Only the members the app calls.
using System;

namespace MonkeyCache
{
    /// <summary>
    /// A key-value cache whose entries expire.
    /// </summary>
    public interface IBarrel
    {
        /// <summary>
        /// The stored value, or default when the key is missing or expired.
        /// </summary>
        T Get<T>(string key);

        /// <summary>
        /// Stores (or replaces) a value that lasts for expireIn.
        /// </summary>
        void Add<T>(string key, T data, TimeSpan expireIn);

        /// <summary>
        /// Removes the given keys.
        /// </summary>
        void Empty(params string[] key);

        /// <summary>
        /// Removes every entry.
        /// </summary>
        void EmptyAll();

        /// <summary>
        /// Removes the entries whose time has passed.
        /// </summary>
        void EmptyExpired();
    }
}
