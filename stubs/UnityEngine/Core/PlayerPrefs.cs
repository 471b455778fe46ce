// Stand-in for UnityEngine.PlayerPrefs: int, float and string keys kept in a file (PlayerPrefs.txt) under
// Application.persistentDataPath, written through on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    Reload();
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string text = parts[2].Replace("\\n", "\n").Replace("\\t", "\t");
                switch (parts[1])
                {
                    case "i": values[parts[0]] = int.Parse(text, CultureInfo.InvariantCulture); break;
                    case "f": values[parts[0]] = float.Parse(text, CultureInfo.InvariantCulture); break;
                    default: values[parts[0]] = text; break;
                }
            }
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                lines.Add(pair.Key + "\t" + type + "\t" + text.Replace("\n", "\\n").Replace("\t", "\\t"));
            }
            File.WriteAllLines(FilePath, lines);
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Each change writes the whole file at once here, while Unity keeps changes in memory
            // and writes them to disk on Save or when the application quits.
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }
    }
}
