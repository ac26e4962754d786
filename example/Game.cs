// Plays the game's part, and no more, since the game itself is not here: it fills each scene as
// it loads, calls PoseModChan's hooks and runs frames on the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using garnero;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PoseModExample
{
    public static class Game
    {
        /// <summary>
        /// Sets the scene list, fills each scene as it loads and calls its hook, then calls
        /// OnGameStart.
        /// </summary>
        public static void Start()
        {
            // Fill builds objects only for the scene names in this list and returns at once for
            // any other name.
            UnityHost.Scenes.AddRange(new[] { "TitleScene", "WelcomeScene", "SchoolScene", "HomeScene" });
            // Every scene load fills the scene first and then calls its hook, so the hook finds
            // the objects. A scene with no public method named OnSceneOpen_ plus its name is
            // passed over. Invoke with no target and no arguments means each hook must be static
            // and parameterless.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                Fill(scene.name);
                typeof(PoseModChan).GetMethod("OnSceneOpen_" + scene.name)?.Invoke(null, null);
            };
            // The handler is registered before this call, so any scene that OnGameStart loads is
            // already filled.
            PoseModChan.OnGameStart();
        }

        /// <summary>
        /// Loads a scene and runs the frame that opens it.
        /// </summary>
        public static void Open(string scene)
        {
            SceneManager.LoadScene(scene);
            // The frame run here is what makes the load count as opened. Main relies on it before
            // calling the menu hooks.
            UnityHost.RunFrame();
        }

        private static void Fill(string scene)
        {
            if (!UnityHost.Scenes.Contains(scene))
                return;
            // Every listed scene gets this camera. The MainCamera tag is the one Camera.main looks
            // for in Unity, and kg_PoseMod2's fly mode moves Camera.main.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 1, -10);
            // Only SchoolScene and HomeScene get the player, the cube, the light and the
            // particles.
            if (scene != "SchoolScene" && scene != "HomeScene")
                return;
            var player = new GameObject("Player");
            // This builds Player > Hips > Spine, with Head, LeftArm and RightArm under Spine.
            var spine = Child("Spine", Child("Hips", player));
            Child("Head", spine);
            Child("LeftArm", spine);
            Child("RightArm", spine);
            // Body hangs directly under Player, so GetComponentInChildren<SkinnedMeshRenderer> on
            // Player finds this renderer, with the blend shapes Smile and Blink.
            var skin = Child("Body", player).AddComponent<SkinnedMeshRenderer>();
            skin.sharedMesh = new Mesh { name = "BodyMesh" };
            skin.sharedMesh.blendShapeNames.AddRange(new[] { "Smile", "Blink" });
            var animation = player.AddComponent<Animation>();
            // Each clip is added under its own name, so Play("Walk") finds the Walk state.
            foreach (var clip in new[] { "Idle", "Walk", "Wave" })
                animation.AddClip(new AnimationClip { name = clip }, clip);
            player.AddComponent<CharacterController>();
            player.AddComponent<Collider>();
            player.AddComponent<Rigidbody>();
            var firstPerson = new GameObject("FirstPersonCamera");
            firstPerson.AddComponent<Camera>();
            // Inactive, so GameObject.Find skips it. The cutscene runner's GameObject arguments
            // still reach it, because they search inactive objects too.
            firstPerson.SetActive(false);
            var cube = new GameObject("Cube");
            cube.transform.position = new Vector3(3, 0, 0);
            cube.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
            cube.AddComponent<Collider>();
            var sun = new GameObject("Sun").AddComponent<Light>();
            sun.type = LightType.Directional;
            RenderSettings.sun = sun;
            new GameObject("Particles").AddComponent<ParticleSystem>();
        }

        private static GameObject Child(string name, GameObject parent)
        {
            var child = new GameObject(name);
            // Passing false keeps the child's zero local values, so every part sits at its
            // parent's position.
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// GAMEFOLDER CUTSCENE [FRAMES] [KEY@FRAME ...]: opens TitleScene then SchoolScene, picks
        /// CUTSCENE in the PoseMod menu and runs FRAMES frames of 0.02 s, pressing each KEY at its
        /// frame.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: GAMEFOLDER CUTSCENE [FRAMES] [KEY@FRAME ...]");
                // The process returns 2 for too few arguments, 1 when the cutscene is not in the
                // menu, and 0 after a full run.
                return 2;
            }
            // Dir_PoseMod is built from the current directory, so this makes PoseMod/ resolve
            // inside GAMEFOLDER.
            Directory.SetCurrentDirectory(args[0]);
            var rest = args.Skip(2).ToList();
            int frames = 300;
            // With nothing after CUTSCENE, 300 frames run. A third argument that parses as an
            // integer becomes the frame count and is removed, leaving only KEY@FRAME items.
            if (rest.Count > 0 && int.TryParse(rest[0], out frames))
                rest.RemoveAt(0);
            // The split is at the last @, so "space@12" gives ("space", 12). An item with no @, or
            // with a frame that is not an integer, throws here before the game starts.
            var keys = rest.Select(k => (key: k.Substring(0, k.LastIndexOf('@')), frame: int.Parse(k.Substring(k.LastIndexOf('@') + 1)))).ToList();

            Start();
            Open("TitleScene");
            // TitleScene gets only a camera, while SchoolScene gets the Player that poses and
            // cutscenes act on.
            Open("SchoolScene");
            PoseModChan.OnOpenMenu();
            // One frame lets the menu's OnGUI draw its buttons, one per cutscene file. Drawn then
            // holds their labels.
            UnityHost.RunFrame();
            var menu = UnityHost.Drawn.ToList();
            Print("PoseMod menu:", menu);
            if (!UnityHost.ClickButton(args[1]))
            {
                Console.WriteLine("The cutscene " + args[1] + " is not in the menu: " + string.Join(", ", menu));
                return 1;
            }
            PoseModChan.OnCloseMenu();
            // The loop stops early once a quit is requested.
            for (int frame = 0; frame < frames && !UnityHost.QuitRequested; frame++)
            {
                keys.Where(k => k.frame == frame).ToList().ForEach(k => UnityHost.PressKey(k.key));
                // A key pressed at frame k is released just before frame k+1 runs, so "w@10" holds
                // W down during frame 10 only.
                keys.Where(k => k.frame == frame - 1).ToList().ForEach(k => UnityHost.ReleaseKey(k.key));
                UnityHost.RunFrame();
            }
            Print("GUI in the last frame:", UnityHost.Drawn);
            Print("Objects:", UnityHost.Objects.Select(g => g.name + " | parent " + (g.transform.parent?.name ?? "-") + " | active " + g.activeSelf
                + " | position " + g.transform.position + " | rotation " + g.transform.eulerAngles + " | scale " + g.transform.localScale
                + " | " + string.Join(", ", g.GetComponents<Component>().Select(c => c.GetType().Name))));
            return 0;
        }

        private static void Print(string title, IEnumerable<string> lines)
        {
            Console.WriteLine(title);
            foreach (var line in lines)
                Console.WriteLine("  " + line);
        }
    }
}
