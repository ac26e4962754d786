using UnityEngine;

namespace garnero
{
    /// <summary>
    /// Static entry points the game calls by name; keep these signatures public, static and
    /// parameterless so the calls still resolve.
    /// </summary>
    public static class PoseModChan
    {
        /// <summary>
        /// Does nothing yet.
        /// </summary>
        public static void OnGameStart()
        {
        }

        public static void OnOpenMenu()
        {
        }

        public static void OnCloseMenu()
        {
        }

        public static void OnSceneOpen_SchoolScene()
        {
        }

        public static void OnSceneOpen_HomeScene()
        {
        }

        public static void OnSceneOpen_WelcomeScene()
        {
        }

        public static void OnSceneOpen_TitleScene()
        {
        }
    }
}
