// Stand-in for UnityEngine.PlayerPrefs: values kept in memory and in PlayerPrefs.txt in the working folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> values;

        // Each line of the file is "type<TAB>key<TAB>value", the type being i, f or s.
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FileName)) return values;
                foreach (string line in File.ReadAllLines(FileName))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string value = parts[2].Replace("\\n", "\n").Replace("\\\\", "\\");
                    if (parts[0] == "i") values[parts[1]] = int.Parse(value, CultureInfo.InvariantCulture);
                    else if (parts[0] == "f") values[parts[1]] = float.Parse(value, CultureInfo.InvariantCulture);
                    else values[parts[1]] = value;
                }
                return values;
            }
        }

        /// <summary>
        /// Each set writes the whole file again straight away, unlike Unity, which writes its
        /// preferences to disk only on PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value).Replace("\\", "\\\\").Replace("\n", "\\n");
                lines.Add(type + "\t" + pair.Key + "\t" + text);
            }
            File.WriteAllLines(FileName, lines);
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key) { return Get(key, string.Empty); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteAll()
        {
            Values.Clear();
            if (File.Exists(FileName)) File.Delete(FileName);
        }
    }
}
