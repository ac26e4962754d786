// Stand-in for the Unity engine, not Unity itself: textures with real pixels, and materials,
// renderers, meshes, lights, cameras, particle systems and GUI as fields that the mod sets and
// the host reads. Nothing is rendered.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Decodes PNG or JPG data; rows run from the top as in the file.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            var image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color(image.Data[4 * i] / 255f, image.Data[4 * i + 1] / 255f, image.Data[4 * i + 2] / 255f, image.Data[4 * i + 3] / 255f);
            return true;
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();

        public void Apply()
        {
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public Texture mainTexture;
        public Shader shader;
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public void SetFloat(string name, float value) => floats[name] = value;

        public void SetInt(string name, int value) => ints[name] = value;
    }

    public class Renderer : Component
    {
        public Material[] materials = { new Material() };

        public Material material { get => materials[0]; set => materials[0] = value; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public readonly List<string> blendShapeNames = new List<string>();

        public int GetBlendShapeIndex(string blendShapeName) => blendShapeNames.IndexOf(blendShapeName);
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public bool updateWhenOffscreen;
        public readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) => blendShapeWeights[index] = value;
    }

    public enum LightType
    {
        Spot,
        Directional,
        Point,
        Area
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float spotAngle = 30, range = 10, intensity = 1;
        public Color color = new Color(1, 1, 1);
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color ambientLight;
        public static bool fog;
        public static Color fogColor;
        public static float fogDensity, fogStartDistance, fogEndDistance;
        public static Light sun;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Writes a blank PNG of the screen's size: the renderer is not rebuilt.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            using (var stream = File.Create(filename))
                new ImageWriter().WritePng(new byte[Screen.width * Screen.height * 4], Screen.width, Screen.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
        }
    }

    /// <summary>
    /// Records what is drawn, a line an item, for the host to read; a button returns true while
    /// the host clicks its text.
    /// </summary>
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            UnityHost.Drawn.Add("button " + text);
            return UnityHost.clicking == text;
        }

        public static void DrawTexture(Rect position, Texture image) => UnityHost.Drawn.Add("texture " + (image == null ? "none" : image.width + "x" + image.height) + " at " + position);
    }
}
