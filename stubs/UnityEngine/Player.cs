// A stand-in for Unity's API: time, screen, input, saved settings, scene loading and the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode { None, Delete, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

    public static class Time
    {
        public static float deltaTime = 1 / 60f;
    }

    public static class Screen
    {
        public static int width, height;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch touch;

        /// <summary>The key counts as pressed during the next frame only.</summary>
        public static void Press(KeyCode key) { keys.Add(key); }

        public static void SetTouch(Vector2 position) { touch.position = position; }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        public static Touch GetTouch(int index) { return touch; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        public static void Quit() { Engine.quit = true; }
    }

    /// <summary>
    /// Settings kept in a text file in the folder the program runs from, one "key type value" a
    /// line, written at every change.
    /// </summary>
    public static class PlayerPrefs
    {
        const string file = "playerprefs.txt";
        internal static Dictionary<string, object> values;

        static Dictionary<string, object> all()
        {
            if (values != null) return values;
            values = new Dictionary<string, object>();
            if (!File.Exists(file)) return values;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split(' ');
                if (parts.Length != 3) continue;
                if (parts[1] == "int") values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
            }
            return values;
        }

        public static bool HasKey(string key) { return all().ContainsKey(key); }

        public static int GetInt(string key) { return all().TryGetValue(key, out object v) && v is int i ? i : 0; }

        public static float GetFloat(string key) { return all().TryGetValue(key, out object v) && v is float f ? f : 0; }

        public static void SetInt(string key, int value) { all()[key] = value; Save(); }

        public static void SetFloat(string key, float value) { all()[key] = value; Save(); }

        public static void DeleteKey(string key) { all().Remove(key); Save(); }

        public static void DeleteAll() { all().Clear(); Save(); }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in all())
            {
                string value = pair.Value is int i ? "int " + i.ToString(CultureInfo.InvariantCulture) : "float " + ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
                lines.Add(pair.Key + " " + value);
            }
            File.WriteAllLines(file, lines);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is built at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
