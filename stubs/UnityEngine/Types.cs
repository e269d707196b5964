// Stand-in for the Unity engine's values, assets, saved settings and platform calls: only the members that the game, its example and its tests call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string path
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null)
                    return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] fields = line.Split('\t');
                        string key = Uri.UnescapeDataString(fields[1]);
                        string value = Uri.UnescapeDataString(fields[2]);
                        prefs[key] = fields[0] == "i" ? (object)int.Parse(value, CultureInfo.InvariantCulture) : value;
                    }
                }
                return prefs;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Prefs)
            {
                string value = pair.Value is int ? ((int)pair.Value).ToString(CultureInfo.InvariantCulture) : (string)pair.Value;
                lines.Add((pair.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(value));
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(path, lines);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // The result never reaches max here, because NextDouble is below 1, whereas Unity's
            // float Range can return max.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f, MidpointRounding.ToEven);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 v, float d)
        {
            return new Vector2(v.x * d, v.y * d);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color green { get { return new Color(0f, 1f, 0f); } }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
    }

    public class Animator : Behaviour
    {
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            // Returns a new empty object named after the path for any path, whereas Unity loads
            // the asset stored there or returns null when none exists.
            return new T { name = path };
        }

        public static Object[] LoadAll(string path)
        {
            // Always returns one plain object, whereas Unity returns every asset found under the
            // path, which may be none.
            return new Object[] { new Object { name = path } };
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always LinuxPlayer, whatever machine runs the code.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Korean is recognized, and every other UI language reads as English, whereas
                // Unity reports the system's own language.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ko":
                        return SystemLanguage.Korean;
                    default:
                        return SystemLanguage.English;
                }
            }
        }

        public static string persistentDataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "save"); }
        }

        public static void Quit()
        {
            // Saves preferences but does not end the program, unlike Unity's Quit.
            PlayerPrefs.Save();
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        English = 10,
        Korean = 23
    }

    public class AsyncOperation : YieldInstruction
    {
        const int frameLoad = 3;
        readonly int frameStart = Host.frameCount;

        public float progress
        {
            get { return Math.Min(1f, (Host.frameCount - frameStart) / (float)frameLoad); }
        }

        public bool isDone
        {
            get { return Host.frameCount - frameStart > frameLoad; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Loads nothing: the scene name and mode are ignored, and the returned operation only
            // counts frames until it reports done.
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return new AsyncOperation();
        }
    }
}
