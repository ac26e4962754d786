using System.Globalization;
using System.IO;
using System.Linq;
using kgcorlib;
using UnityEngine;

namespace garnero
{
    /// <summary>
    /// The behaviour of the object PoseMod: the mod's folder and settings, its menu, cutscenes,
    /// poses and textures.
    /// </summary>
    public class kg_PoseMod2 : MonoBehaviour
    {
        /// <summary>
        /// The absolute path of the folder PoseMod in the game's folder, ending in /.
        /// </summary>
        public static string Dir_PoseMod => Directory.GetCurrentDirectory().Replace('\\', '/') + "/PoseMod/";
        public static GameObject EditCharacter = null!;
        /// <summary>
        /// While true the main camera moves with W/A/S/D and Q/E.
        /// </summary>
        public static bool FlyWithCamera;
        public static int IntRangeMin;
        public static int IntRangeMax;
        public static float FloatRangeMin;
        public static float FloatRangeMax;
        public static bool CanOpenMenu = true;
        private const float FlySpeed = 5;

        private void Awake()
        {
            Generic.PoseMod = this;
            gameObject.AddComponent<kg_PoseModMenu>().enabled = false;
        }

        private void Update()
        {
            if (!FlyWithCamera)
                return;
            var move = new Vector3(Axis("d", "a"), Axis("e", "q"), Axis("w", "s"));
            Camera.main.transform.position += move * FlySpeed * Time.deltaTime;
        }

        private static float Axis(string positive, string negative)
        {
            return (Input.GetKey(positive) ? 1 : 0) - (Input.GetKey(negative) ? 1 : 0);
        }

        /// <summary>
        /// Shows the PoseMod menu unless CanOpenMenu is false.
        /// </summary>
        public static void OpenMenu()
        {
            if (CanOpenMenu)
                Generic.PoseMod.GetComponent<kg_PoseModMenu>().enabled = true;
        }

        public static void CloseMenu()
        {
            Generic.PoseMod.GetComponent<kg_PoseModMenu>().enabled = false;
        }

        /// <summary>
        /// Runs PoseMod/Cutscenes/[name].txt on a new object; with keep it survives scene loads.
        /// </summary>
        public static void StartCutscene(string name, bool keep)
        {
            var file = Dir_PoseMod + "Cutscenes/" + name + ".txt";
            if (!File.Exists(file))
            {
                Debug.Log("Cutscene not found: " + file);
                return;
            }
            var cutscene = new GameObject("Cutscene " + name);
            var runner = cutscene.AddComponent<kg_CutsceneModule2>();
            runner.Lines = File.ReadAllLines(file);
            runner.Commands = cutscene.AddComponent<PoseModCommands>();
            runner.Conditions = cutscene.AddComponent<PoseModConditions>();
            runner.Conditions.ThisCutscene = runner.Commands;
            if (keep)
                DontDestroyOnLoad(cutscene);
        }

        /// <summary>
        /// Sets the local euler angles of the joints of obj named in the pose file.
        /// </summary>
        public static void LoadPose(string path, GameObject obj)
        {
            var joints = obj.GetComponentsInChildren<Transform>(true);
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                var angles = new Vector3(Number(parts[1]), Number(parts[2]), Number(parts[3]));
                foreach (var joint in joints.Where(j => j.name == parts[0]))
                    joint.localEulerAngles = angles;
            }
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes a line a joint of obj, itself included: its name and local euler angles. A null
        /// path writes PoseMod/Poses/[obj name].txt.
        /// </summary>
        public static void SavePose(GameObject obj, string? path)
        {
            path ??= Dir_PoseMod + "Poses/" + obj.name + ".txt";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, obj.GetComponentsInChildren<Transform>(true).Select(j => string.Join("\t", j.name,
                j.localEulerAngles.x.ToString(CultureInfo.InvariantCulture), j.localEulerAngles.y.ToString(CultureInfo.InvariantCulture), j.localEulerAngles.z.ToString(CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// A new texture the size of a, with b drawn over a by b's alpha, pixel by pixel.
        /// </summary>
        public static Texture2D MergeTextures(Texture2D a, Texture2D b)
        {
            var pixels = a.GetPixels();
            var over = b.GetPixels();
            for (int y = 0; y < a.height && y < b.height; y++)
            {
                for (int x = 0; x < a.width && x < b.width; x++)
                {
                    Color under = pixels[y * a.width + x], top = over[y * b.width + x];
                    float keep = 1 - top.a;
                    pixels[y * a.width + x] = new Color(top.r * top.a + under.r * keep, top.g * top.a + under.g * keep, top.b * top.a + under.b * keep, top.a + under.a * keep);
                }
            }
            var merged = new Texture2D(a.width, a.height);
            merged.SetPixels(pixels);
            merged.Apply();
            return merged;
        }
    }
}
