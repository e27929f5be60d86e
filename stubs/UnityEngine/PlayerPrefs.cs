// Stand-in for UnityEngine.PlayerPrefs: keys kept in playerprefs.xml under
// Application.persistentDataPath, written on every change, so they outlive a run.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Values are read from the file once per persistentDataPath and kept in a dictionary. Each set
    /// or delete rewrites the whole file at once, unlike Unity, which holds changes in memory until
    /// Save or quit.
    /// </summary>
    public static class PlayerPrefs
    {
        static string _loadedFrom;
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.xml"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (_loadedFrom == FilePath)
                    return _values;
                _loadedFrom = FilePath;
                _values.Clear();
                if (File.Exists(_loadedFrom))
                    foreach (XElement e in XDocument.Load(_loadedFrom).Root.Elements())
                    {
                        string type = (string)e.Attribute("type");
                        string key = (string)e.Attribute("key");
                        if (type == "int")
                            _values[key] = int.Parse(e.Value);
                        else if (type == "float")
                            _values[key] = float.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture);
                        else
                            _values[key] = e.Value;
                    }
                return _values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            XElement root = new XElement("prefs");
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                // Floats are written in round-trip format with the invariant culture, so the
                // Values getter parses back the same number on any locale.
                string text = pair.Value is float ? ((float)pair.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : pair.Value.ToString();
                root.Add(new XElement("pref", new XAttribute("key", pair.Key), new XAttribute("type", type), text));
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            new XDocument(root).Save(FilePath);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }
}
