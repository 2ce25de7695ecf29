// Stand-in for Xamarin.Essentials' SecureStorage: the package's netstandard build throws for it
// off a phone. Values are kept in one JSON file in the app's data folder
// (LocalApplicationData/SolroNo), so they survive a restart as the phone's keychain does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Key-value storage for secrets such as tokens.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object gate = new object();

        /// <summary>
        /// The storage file, computed on each use so a changed data folder is honoured.
        /// </summary>
        static string FilePath
        {
            get
            {
                var folder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                    "SolroNo");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "securestorage.json");
            }
        }

        static Dictionary<string, string> Load()
        {
            var file = FilePath;
            return File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// The stored value, or null when the key is missing.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            lock (gate)
            {
                Load().TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        /// <summary>
        /// Stores (or replaces) a value.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes every stored value.
        /// </summary>
        public static void RemoveAll()
        {
            lock (gate)
            {
                File.Delete(FilePath);
            }
        }
    }
}
