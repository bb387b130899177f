// Stand-in for Unity's UnityEngine.PlayerPrefs: int values kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values are read from the file on first use and written back by Save. A world reset drops
    /// what is held in memory, since the save folder may change.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        static Dictionary<string, int> ints;

        static PlayerPrefs()
        {
            Engine.Resetting += () => ints = null;
        }

        static Dictionary<string, int> Ints
        {
            get
            {
                if (ints == null)
                {
                    string path = FilePath;
                    ints = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path))
                        : new Dictionary<string, int>();
                }
                return ints;
            }
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
        }

        public static void Save()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Ints));
        }
    }
}
