// Stand-in for the Save Game Pro asset: each identifier is a JSON file of that name under
// Application.persistentDataPath.
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace BayatGames.SaveGamePro
{
    public static class SaveGame
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        private static string PathOf(string identifier)
        {
            return Path.Combine(Application.persistentDataPath, identifier);
        }

        public static void Save<T>(string identifier, T value)
        {
            string path = PathOf(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(value, options));
        }

        public static T Load<T>(string identifier)
        {
            string path = PathOf(identifier);
            if (!File.Exists(path))
            {
                return default(T);
            }
            return JsonSerializer.Deserialize<T>(File.ReadAllText(path), options);
        }

        public static void Delete(string identifier)
        {
            string path = PathOf(identifier);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
