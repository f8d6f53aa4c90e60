// Stand-in for Unity's PlayerPrefs: values kept across launches in a JSON file, at the path in the
// environment variable UNITY_PLAYERPREFS, else playerprefs.json in the working directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Values
        {
            /// <summary>
            /// Ints and strings sit in separate maps, so one key can hold both at once. Unity keeps
            /// one value per key.
            /// </summary>
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static string path;
        static Values values;

        // Read again whenever the file named by the environment changes.
        static Values Current
        {
            get
            {
                string wanted = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.json";
                if (wanted == path) return values;
                path = wanted;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Values>(File.ReadAllText(path)) : new Values();
                return values;
            }
        }

        public static int GetInt(string _key, int _defaultValue)
        {
            return Current.ints.TryGetValue(_key, out int value) ? value : _defaultValue;
        }

        public static void SetInt(string _key, int _value)
        {
            Current.ints[_key] = _value;
        }

        public static string GetString(string _key, string _defaultValue)
        {
            return Current.strings.TryGetValue(_key, out string value) ? value : _defaultValue;
        }

        public static void SetString(string _key, string _value)
        {
            Current.strings[_key] = _value;
        }

        public static void DeleteKey(string _key)
        {
            Current.ints.Remove(_key);
            Current.strings.Remove(_key);
        }

        /// <summary>
        /// Only this call writes the file. Unity also saves on quit.
        /// </summary>
        public static void Save()
        {
            Values current = Current;
            File.WriteAllText(path, JsonSerializer.Serialize(current));
        }
    }
}
