// Stand-in for MonkeyCache.SQLite's Barrel (not available from the package registry here).
// Instead of a SQLite database it keeps one JSON file per key, holding the value and its expiry,
// in the app's data folder (LocalApplicationData/ApplicationId/barrel, a folder of its own so that
// EmptyAll leaves the SecureStorage file beside it alone), so entries survive a restart.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace MonkeyCache.SQLite
{
    /// <summary>
    /// A cache kept as files in the app's data folder.
    /// </summary>
    public class Barrel : IBarrel
    {
        static readonly Barrel current = new Barrel();

        /// <summary>
        /// Names the app's data folder; set it before Current is used.
        /// </summary>
        public static string ApplicationId { get; set; }

        /// <summary>
        /// The shared cache.
        /// </summary>
        public static IBarrel Current => current;

        /// <summary>
        /// One stored entry: the value's JSON text and when it expires (UTC).
        /// </summary>
        class Entry
        {
            [JsonProperty("e")]
            public DateTime ExpiresUtc { get; set; }

            [JsonProperty("d")]
            public string Data { get; set; }
        }

        /// <summary>
        /// The cache folder, computed on each use so a changed data folder is honoured.
        /// </summary>
        static string Folder
        {
            get
            {
                var folder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                    ApplicationId, "barrel");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// The file of a key: its UTF-8 bytes in hex, so any key gives a safe file name.
        /// </summary>
        static string FileOf(string key)
        {
            var name = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(key))
                name.Append(b.ToString("x2"));
            return Path.Combine(Folder, name + ".json");
        }

        static Entry Read(string file)
        {
            try
            {
                return JsonConvert.DeserializeObject<Entry>(File.ReadAllText(file));
            }
            catch (Exception e) when (e is IOException || e is JsonException)
            {
                return null;
            }
        }

        /// <inheritdoc/>
        public T Get<T>(string key)
        {
            var file = FileOf(key);
            if (!File.Exists(file))
                return default(T);
            var entry = Read(file);
            if (entry == null || entry.ExpiresUtc <= DateTime.UtcNow)
                return default(T);
            return JsonConvert.DeserializeObject<T>(entry.Data);
        }

        /// <inheritdoc/>
        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            var now = DateTime.UtcNow;
            var entry = new Entry
            {
                ExpiresUtc = expireIn >= DateTime.MaxValue - now ? DateTime.MaxValue : now + expireIn,
                Data = JsonConvert.SerializeObject(data)
            };
            File.WriteAllText(FileOf(key), JsonConvert.SerializeObject(entry));
        }

        /// <inheritdoc/>
        public void Empty(params string[] key)
        {
            foreach (var k in key)
                File.Delete(FileOf(k));
        }

        /// <inheritdoc/>
        public void EmptyAll()
        {
            foreach (var file in Directory.GetFiles(Folder, "*.json"))
                File.Delete(file);
        }

        /// <inheritdoc/>
        public void EmptyExpired()
        {
            foreach (var file in Directory.GetFiles(Folder, "*.json"))
            {
                var entry = Read(file);
                if (entry == null || entry.ExpiresUtc <= DateTime.UtcNow)
                    File.Delete(file);
            }
        }
    }
}
