// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, small typed values kept between runs.
// They live in playerprefs.txt in Application.persistentDataPath, one "type key value" line each
// (tab separated, escaped), written on every change so that nothing is lost if the program stops.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.txt";
        /// <summary>
        /// Every public call takes this lock, so any thread may read or write the prefs here; in
        /// Unity, PlayerPrefs may only be called from the main thread and throws otherwise.
        /// </summary>
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values;
        private static string s_LoadedFrom;

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                if (Values.Remove(key))
                {
                    Save();
                }
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                var text = new StringBuilder();
                foreach (KeyValuePair<string, object> pair in Values)
                {
                    string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                    string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                    text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
                }
                File.WriteAllText(s_LoadedFrom, text.ToString(), new UTF8Encoding(false));
            }
        }

        private static void Set(string key, object value)
        {
            lock (s_Lock)
            {
                Values[key] = value;
                // Unity keeps a set value in memory until Save is called or the application quits,
                // while this stub rewrites the whole file on every Set, so each call costs a full
                // file write.
                Save();
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock)
            {
                return Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
            }
        }

        /// <summary>The values of the file in the current persistent data path, read when that path is first used.</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, FileName);
                if (s_Values == null || s_LoadedFrom != file)
                {
                    s_Values = Load(file);
                    s_LoadedFrom = file;
                }
                return s_Values;
            }
        }

        private static Dictionary<string, object> Load(string file)
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(file))
            {
                return values;
            }
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "int":
                        values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "float":
                        values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    default:
                        values[key] = value;
                        break;
                }
            }
            return values;
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string text)
        {
            var result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char next = text[++i];
                    c = next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next;
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }
}
