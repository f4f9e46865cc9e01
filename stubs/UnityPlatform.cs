// Stand-in for the Unity engine (UnityEngine): the application, PlayerPrefs kept in a file, the
// screen and screenshots (a real PNG through StbImageWriteSharp), and Android's Java bridge as a
// plain stand-in of the device, whose startActivity prints the intent (the share sheet).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Environment variable naming the folder for saves; else one under the user's home.</summary>
        public const string DataPathVariable = "UNITY_PERSISTENT_DATA_PATH";

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-player-standin");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Console.WriteLine("[url] opened " + url); }

        /// <summary>Saves PlayerPrefs, as the player does on quitting, and ends the run.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            UnityPlayer.quitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value.Replace("\n", " "); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        /// <summary>Writes every key to the file in the persistent data folder.</summary>
        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value));
        }

        /// <summary>Forgets what is in memory: the next read comes from the file, as on a new launch.</summary>
        internal static void Unload() { values = null; }
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Object
    {
        public readonly int width;
        public readonly int height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>The frame is blank: there is no renderer, so the pixels read are black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Array.Clear(pixels, 0, pixels.Length);
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }
    }

    /// <summary>
    /// A Java object on the device: it keeps what is set on it (an Intent its action, type and
    /// extras), and the activity's startActivity prints the intent.
    /// </summary>
    public class AndroidJavaObject
    {
        public readonly string className;
        readonly List<object> args;
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        readonly List<KeyValuePair<string, object>> extras = new List<KeyValuePair<string, object>>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args.ToList();
        }

        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "setAction": fields["action"] = args[0]; break;
                case "setType": fields["type"] = args[0]; break;
                case "putExtra": extras.Add(new KeyValuePair<string, object>((string)args[0], args[1])); break;
                case "startActivity": Console.WriteLine("[share sheet] " + args[0]); break;
                default: throw new NotSupportedException(className + "." + methodName);
            }
            return this is T self ? self : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "android.content.Intent" && fieldName.StartsWith("ACTION_"))
                return (T)(object)("android.intent.action." + fieldName.Substring(7));
            if (className == "android.content.Intent" && fieldName.StartsWith("EXTRA_"))
                return (T)(object)("android.intent.extra." + fieldName.Substring(6));
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new NotSupportedException(className + "." + fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "android.net.Uri" && methodName == "parse")
                return (T)(object)new AndroidJavaObject("android.net.Uri", args);
            throw new NotSupportedException(className + "." + methodName);
        }

        public override string ToString()
        {
            if (className == "android.net.Uri") return (string)args[0];
            var parts = fields.Select(kv => kv.Key + "=" + kv.Value).Concat(extras.Select(kv => kv.Key + "=" + kv.Value));
            return className + " {" + string.Join(", ", parts) + "}";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
