// Stand-in for the Unity engine, not Unity itself. This file is the host-side API that the real
// engine has no need of: the host (the example program or a test) runs frames, presses keys,
// clicks GUI buttons, reads what was drawn and logged, and clears everything between tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class UnityHost
    {
        /// <summary>The scenes by build index.</summary>
        public static readonly List<string> Scenes = new List<string>();
        public static readonly List<string> Log = new List<string>();
        /// <summary>What GUI drew in the last frame (or click).</summary>
        public static List<string> Drawn { get; private set; } = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        internal static string clicking;
        internal static readonly List<(string name, LoadSceneMode mode)> pendingLoads = new List<(string, LoadSceneMode)>();

        /// <summary>Every object of the scene, inactive ones too, loaded assets left out.</summary>
        public static IEnumerable<GameObject> Objects => GameObject.all.Where(g => !g.asset).ToList();

        /// <summary>
        /// One frame: pending scene loads, then Start, Update and OnGUI of the enabled behaviours
        /// on active objects, with Time.deltaTime = frameTime x Time.timeScale.
        /// </summary>
        public static void RunFrame(float frameTime = 0.02f)
        {
            Time.deltaTime = frameTime * Time.timeScale;
            foreach (var (name, mode) in pendingLoads.ToList())
            {
                pendingLoads.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var root in Objects.Where(g => g.transform.parent is null && !g.keep))
                        Object.Destroy(root);
                    Application.loadedLevelName = name;
                }
                SceneManager.Loaded(new Scene { name = name, buildIndex = Scenes.IndexOf(name) }, mode);
            }
            foreach (var behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in Live())
                Call(behaviour, "Update");
            DrawGui();
            Input.released.Clear();
        }

        public static void PressKey(string name) => Input.held.Add(Input.Known(name));

        /// <summary>Input.GetKeyUp is true for it during the next frame.</summary>
        public static void ReleaseKey(string name)
        {
            if (Input.held.Remove(name))
                Input.released.Add(name);
        }

        /// <summary>
        /// Runs OnGUI once with the button of that text clicked; false when no such button was
        /// drawn.
        /// </summary>
        public static bool ClickButton(string text)
        {
            clicking = text;
            DrawGui();
            clicking = null;
            return Drawn.Contains("button " + text);
        }

        private static void DrawGui()
        {
            Drawn = new List<string>();
            foreach (var behaviour in Live())
                Call(behaviour, "OnGUI");
        }

        /// <summary>Clears every object, the log, input, prefs, scenes, bundles and hooks.</summary>
        public static void Reset()
        {
            foreach (var g in GameObject.all)
                g.destroyed = true;
            GameObject.all.Clear();
            Scenes.Clear();
            Log.Clear();
            Drawn = new List<string>();
            QuitRequested = false;
            pendingLoads.Clear();
            AssetBundle.loaded.Clear();
            SceneManager.Reset();
            Application.loadedLevelName = "";
            Input.held.Clear();
            Input.released.Clear();
            PlayerPrefs.DeleteAll();
            Physics.ignoredCollisions.Clear();
            Time.timeScale = 1;
        }

        /// <summary>
        /// The behaviours of the scene as the frame began, each given only while it is still
        /// enabled, alive and on an active object.
        /// </summary>
        private static IEnumerable<MonoBehaviour> Live()
        {
            var behaviours = Objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            return behaviours.Where(b => b.enabled && !b.IsDestroyed && b.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Calls a message method by name; as in Unity, an exception is logged and the frame goes
        /// on.
        /// </summary>
        internal static void Call(Component component, string message)
        {
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.Log(e.InnerException);
                }
                return;
            }
        }
    }
}
