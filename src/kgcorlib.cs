using System;
using System.IO;
using System.Linq;
using System.Reflection;
using garnero;
using UnityEngine;

namespace kgcorlib
{
    /// <summary>
    /// Reaches the engine by name: component types, image files and blend shapes.
    /// </summary>
    public static class kgcorlib
    {
        /// <summary>
        /// Adds the component type of that name or full name, found in any loaded assembly.
        /// </summary>
        public static Component AddComponent(GameObject obj, string name)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes)
                .First(t => typeof(Component).IsAssignableFrom(t) && (t.Name == name || t.FullName == name));
            return obj.AddComponent(type);
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        /// <summary>
        /// Fills the texture from a PNG or JPG file.
        /// </summary>
        public static void LoadImage(Texture2D tex, string file)
        {
            tex.LoadImage(File.ReadAllBytes(file));
        }

        /// <summary>
        /// Sets the weight of the blend shape of that name on the object's SkinnedMeshRenderer.
        /// </summary>
        public static void SetShape(GameObject obj, string shape, float value)
        {
            var renderer = obj.GetComponentInChildren<SkinnedMeshRenderer>();
            renderer.SetBlendShapeWeight(renderer.sharedMesh.GetBlendShapeIndex(shape), value);
        }
    }

    /// <summary>
    /// The running PoseMod, the open scene's player, the mod's files and screenshots.
    /// </summary>
    public static class Generic
    {
        /// <summary>
        /// The running kg_PoseMod2, set when it wakes.
        /// </summary>
        public static kg_PoseMod2 PoseMod = null!;

        /// <summary>
        /// The open scene's object named Player.
        /// </summary>
        public static PlayerParts Player
        {
            get
            {
                var player = GameObject.Find("Player");
                return new PlayerParts { transform = player.transform, renderer = player.GetComponentInChildren<SkinnedMeshRenderer>() };
            }
        }

        public static string GetFile(string name)
        {
            return kg_PoseMod2.Dir_PoseMod + name;
        }

        /// <summary>
        /// Saves a PNG of the screen under PoseMod/Screenshots/.
        /// </summary>
        public static void ScreenShot()
        {
            var folder = kg_PoseMod2.Dir_PoseMod + "Screenshots/";
            Directory.CreateDirectory(folder);
            ScreenCapture.CaptureScreenshot(folder + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff") + ".png");
        }

        public class PlayerParts
        {
            public Transform transform = null!;
            public SkinnedMeshRenderer renderer = null!;
        }
    }
}
