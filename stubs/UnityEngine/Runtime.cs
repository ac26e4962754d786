// Stand-in for the Unity engine, not Unity itself: application, scenes, time, input, player
// prefs, the log, resources and physics as plain fields; no physics is simulated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The game's data folder, Game_Data in the working directory.</summary>
        public static string streamingAssetsPath => Directory.GetCurrentDirectory().Replace('\\', '/') + "/Game_Data/StreamingAssets";

        public static string loadedLevelName { get; internal set; } = "";

        public static void LoadLevel(string name) => SceneManager.LoadScene(name);

        public static void LoadLevel(int index) => SceneManager.LoadScene(index, LoadSceneMode.Single);

        /// <summary>
        /// Only sets a flag for the host to read, and the process keeps running, unlike Unity,
        /// where a built player quits.
        /// </summary>
        public static void Quit() => UnityHost.QuitRequested = true;

        public static void ForceCrash(int crashCategory) => Environment.FailFast("Application.ForceCrash(" + crashCategory + ")");
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    /// <summary>
    /// Keys by Unity's names; an unknown name throws ArgumentException, as in Unity.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>(), released = new HashSet<string>();
        /// <summary>
        /// A subset of Unity's key names: names Unity accepts, such as "home" or "insert", throw
        /// here.
        /// </summary>
        private static readonly HashSet<string> names = new HashSet<string>(
            Enumerable.Range('a', 26).Select(c => ((char)c).ToString())
                .Concat(Enumerable.Range(0, 10).Select(n => n.ToString()))
                .Concat(Enumerable.Range(1, 12).Select(n => "f" + n))
                .Concat(new[] { "space", "return", "escape", "tab", "backspace", "up", "down", "left", "right", "left shift", "right shift", "left ctrl", "right ctrl", "left alt", "right alt" }));

        internal static string Known(string name) => names.Contains(name) ? name : throw new ArgumentException("Input Key named: " + name + " is unknown");

        public static bool GetKey(string name) => held.Contains(Known(name));

        public static bool GetKeyUp(string name) => released.Contains(Known(name));
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept in memory and lost when the process ends, unlike Unity, which saves
        /// prefs to disk.
        /// </summary>
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;

        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;

        public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";

        public static void SetInt(string key, int value) => values[key] = value;

        public static void SetFloat(string key, float value) => values[key] = value;

        public static void SetString(string key, string value) => values[key] = value;

        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        /// <summary>A line to stdout and to the host's log.</summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
            UnityHost.Log.Add(message?.ToString());
        }
    }

    public static class Resources
    {
        /// <summary>Inactive objects and loaded assets too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => (T[])Object.Find(typeof(T), true);
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static readonly List<(Collider, Collider)> ignoredCollisions = new List<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2) => ignoredCollisions.Add((collider1, collider2));
    }

    public class Collider : Component
    {
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true, isKinematic;
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Adds the whole motion to the position with no collision test and returns nothing, unlike
        /// Unity, whose Move stops at colliders and returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    /// <summary>
    /// A load takes effect at the host's next frame.
    /// </summary>
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => UnityHost.pendingLoads.Add((sceneName, mode));

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(UnityHost.Scenes[sceneBuildIndex], mode);

        internal static void Loaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        internal static void Reset() => sceneLoaded = null;
    }
}
