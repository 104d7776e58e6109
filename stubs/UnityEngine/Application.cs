// Stand-in for Unity's Application, Time, Screen, Debug and PlayerPrefs. Time is game time kept by
// Engine: 1/60 s a frame, and the real-time clock runs with it, since the host plays time frame
// by frame. PlayerPrefs live in memory and in PlayerPrefs.txt in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        Japanese,
        Korean,
        Unknown
    }

    public static class Application
    {
        /// <summary>
        /// The folder named by UNITY_PERSISTENT_DATA_PATH, else the current folder.
        /// </summary>
        public static string persistentDataPath
        {
            // Unity gives a per-application folder chosen by the platform; this stub uses an
            // environment variable or the working folder instead.
            get { return Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Directory.GetCurrentDirectory(); }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Korean, Japanese and English are told apart here, and any other language
                // gives Unknown, whereas Unity names the language itself.
                switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "ko": return SystemLanguage.Korean;
                    case "ja": return SystemLanguage.Japanese;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// Writes PlayerPrefs and ends the host's run.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.now; } }

        public static float deltaTime { get { return 1f / Engine.FramesPerSecond; } }

        public static float realtimeSinceStartup { get { return (float)Engine.now; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// This stub always reports 1280 by 720, whereas Unity reports the real screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        public static int sleepTimeout { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Errors.Add(exception.ToString());
            Console.Error.WriteLine(exception);
        }
    }

    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, object> s_Values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        /// <summary>
        /// Read from the file at first use. A line is "i", "f" or "s", the key and the value, split
        /// by tabs; in strings a backslash escapes tab, newline and itself.
        /// </summary>
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null)
                    return s_Values;
                s_Values = new Dictionary<string, object>();
                if (!File.Exists(FilePath))
                    return s_Values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3)
                        continue;
                    if (parts[0] == "i")
                        s_Values[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                    else if (parts[0] == "f")
                        s_Values[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                    else if (parts[0] == "s")
                        s_Values[parts[1]] = Unescape(parts[2]);
                }
                return s_Values;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            if (Values.TryGetValue(key, out value) && value is T)
                return (T)value;
            return defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }

        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }

        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void SetFloat(string key, float value) { Values[key] = value; }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void DeleteAll()
        {
            s_Values = new Dictionary<string, object>();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                if (pair.Value is int)
                    lines.Add("i\t" + pair.Key + "\t" + ((int)pair.Value).ToString(CultureInfo.InvariantCulture));
                else if (pair.Value is float)
                    lines.Add("f\t" + pair.Key + "\t" + ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture));
                else
                    lines.Add("s\t" + pair.Key + "\t" + Escape((string)pair.Value));
            }
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>
        /// Forgets the values in memory, so the next use reads the file again.
        /// </summary>
        internal static void Unload()
        {
            s_Values = null;
        }
    }
}
