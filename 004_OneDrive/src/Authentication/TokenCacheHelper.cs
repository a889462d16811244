using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OneDrive.Authentication
{
    /// <summary>
    /// Keeps the signed-in user's token in a file, so that sign-in is asked for only once.
    /// </summary>
    internal static class TokenCacheHelper
    {
        private const string CacheFileName = "OneDriveToken.json";

        private static string _cacheFilePath;

        /// <summary>
        /// Must be called before the cache is used.
        /// </summary>
        public static void SetCachePath(string cacheDir)
        {
            _cacheFilePath = Path.Combine(cacheDir, CacheFileName);
        }

        /// <returns>The cached token, or null if there is none that can be read.</returns>
        public static JObject Load()
        {
            try
            {
                return File.Exists(_cacheFilePath) ? JObject.Parse(File.ReadAllText(_cacheFilePath)) : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static void Save(JObject token)
        {
            File.WriteAllText(_cacheFilePath, token.ToString());
        }

        public static void Clear()
        {
            File.Delete(_cacheFilePath);
        }
    }
}
