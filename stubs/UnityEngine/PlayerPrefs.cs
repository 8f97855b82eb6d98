// Stand-in for the Unity engine's PlayerPrefs: typed int/float values by key, kept in the file
// PlayerPrefs.txt in Application.persistentDataPath. Every change is written through at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string loadedFrom;

        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store, such as the registry on Windows or a plist
        /// on macOS, rather than in a file under persistentDataPath.
        /// </summary>
        private static string FilePath { get { return Application.persistentDataPath + "/PlayerPrefs.txt"; } }

        // Lines of "i|f <tab> escaped key <tab> value".
        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (path == loadedFrom) return values;
                values.Clear();
                loadedFrom = path;
                if (!File.Exists(path)) return values;
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Uri.UnescapeDataString(parts[1]);
                    if (parts[0] == "i") values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                    else if (parts[0] == "f") values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                }
                return values;
            }
        }

        private static void Write()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string kind = kv.Value is int ? "i" : "f";
                string text = kv.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(text).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        public static int GetInt(string key) { return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Unity writes changes to disk only on PlayerPrefs.Save or on quit; here every set
            // rewrites the whole file.
            Write();
        }

        public static float GetFloat(string key) { return Values.TryGetValue(key, out object v) && v is float f ? f : 0f; }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
            Write();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Write();
        }
    }
}
