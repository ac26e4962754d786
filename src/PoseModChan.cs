/*
 * Static hooks connect game events to the kg_PoseMod2 component. Game start builds the host
 * object, and the menu hooks forward to kg_PoseMod2. The school and home hooks first point
 * EditCharacter at the player's object. All four scene hooks then try a cutscene file named after
 * their scene.
 */
using System.IO;
using kgcorlib;
using UnityEngine;

namespace garnero
{
    public static class PoseModChan
    {
        /// <summary>
        /// Creates the object PoseMod with kg_PoseMod2, kept across scene loads.
        /// </summary>
        public static void OnGameStart()
        {
            var poseMod = new GameObject("PoseMod");
            poseMod.AddComponent<kg_PoseMod2>();
            // Without this, Unity would destroy the object and its component on the next scene
            // load.
            Object.DontDestroyOnLoad(poseMod);
        }

        public static void OnOpenMenu()
        {
            kg_PoseMod2.OpenMenu();
        }

        public static void OnCloseMenu()
        {
            kg_PoseMod2.CloseMenu();
        }

        public static void OnSceneOpen_SchoolScene()
        {
            // EditCharacter is set before the cutscene check; the welcome and title hooks leave it
            // unchanged.
            kg_PoseMod2.EditCharacter = Generic.Player.transform.gameObject;
            StartSceneCutscene("SchoolScene");
        }

        public static void OnSceneOpen_HomeScene()
        {
            kg_PoseMod2.EditCharacter = Generic.Player.transform.gameObject;
            StartSceneCutscene("HomeScene");
        }

        public static void OnSceneOpen_WelcomeScene()
        {
            StartSceneCutscene("WelcomeScene");
        }

        public static void OnSceneOpen_TitleScene()
        {
            StartSceneCutscene("TitleScene");
        }

        /// <summary>
        /// Starts the cutscene named after the scene when its file exists.
        /// </summary>
        private static void StartSceneCutscene(string scene)
        {
            // For "HomeScene" the path is Dir_PoseMod + "Cutscenes/HomeScene.txt", so Dir_PoseMod
            // needs its trailing separator; with no file, nothing starts.
            if (File.Exists(kg_PoseMod2.Dir_PoseMod + "Cutscenes/" + scene + ".txt"))
                kg_PoseMod2.StartCutscene(scene, false);
        }
    }
}
