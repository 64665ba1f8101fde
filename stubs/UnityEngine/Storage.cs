// Stands in for Unity's PlayerPrefs (kept in <persistentDataPath>/PlayerPrefs.txt, one
// "type<TAB>key<TAB>value" line each), Resources (assets the host registers, and text files in
// the output's Resources folder) and TextAsset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Has no Unity counterpart: it drops the cached table, so the next read reloads the file
        /// and any change made since the last Save is lost.
        /// </summary>
        internal static void Reload() => prefs = null;

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return prefs;
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[1]), v = Unescape(p[2]);
                    prefs[key] = p[0] == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
                        : p[0] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
                return prefs;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(kv =>
                (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + Escape(kv.Key) + "\t"
                + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value ?? "";
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static void DeleteAll() => Prefs.Clear();
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public static class Resources
    {
        internal static readonly List<(string path, Object asset)> registry = new List<(string, Object)>();
        static readonly string[] textExtensions = { ".txt", ".tsv", ".csv", ".json", ".xml", ".bytes" };

        /// <summary>Host: makes an asset loadable under a path without extension, e.g. "Sprites/coin".
        /// A GameObject registered here becomes a prefab (see EngineLoop.MakePrefab).</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) { EngineLoop.MakePrefab(go); go.dontDestroy = true; }
            if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
            registry.Add((path, asset));
        }

        static Object As(Object asset, Type type) =>
            type.IsInstanceOfType(asset) ? asset
            : asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            foreach (var (p, asset) in registry)
                if (string.Equals(p, path, StringComparison.OrdinalIgnoreCase) && As(asset, type) is Object found) return found;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (var ext in textExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Unlike Unity's LoadAll, which also returns the text assets in the folder, this looks
        /// only at registered assets and not at the text files Load finds on disk.
        /// </summary>
        public static Object[] LoadAll(string path, Type type)
        {
            string folder = path.TrimEnd('/');
            return registry
                .Where(r => folder == "" || string.Equals(r.path, folder, StringComparison.OrdinalIgnoreCase)
                            || r.path.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase))
                .Select(r => As(r.asset, type)).Where(a => a != null).ToArray();
        }
    }
}
