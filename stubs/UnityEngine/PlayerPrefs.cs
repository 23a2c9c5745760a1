// Stand-in of Unity's PlayerPrefs: one file PlayerPrefs.prefs in the working folder, read on first use.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.prefs";
        static Dictionary<string, int> s_Ints;

        static Dictionary<string, int> Ints
        {
            get
            {
                if (s_Ints == null)
                {
                    s_Ints = new Dictionary<string, int>();
                    if (File.Exists(FileName))
                        foreach (string line in File.ReadAllLines(FileName))
                        {
                            int tab = line.LastIndexOf('\t');
                            if (tab > 0 && int.TryParse(line.Substring(tab + 1), out int v)) s_Ints[line.Substring(0, tab)] = v;
                        }
                }
                return s_Ints;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        /// <summary>
        /// Changes stay in memory until Save is called, where Unity also writes them on a normal
        /// quit.
        /// </summary>
        public static void SetInt(string key, int value) { Ints[key] = value; }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Ints) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FileName, lines);
        }
    }
}
