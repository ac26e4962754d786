/*
 * Covers commands that reach outside the scene: pose files and exports written under PoseMod,
 * plugin DLLs called by reflection, key bindings, on-screen images, sound, scene loads, time scale
 * and physics, player prefs, the fly camera, screenshots and quitting. Several scripts end with a
 * line meant to fail, and the test checks that the error message starts with that line's number.
 * PluginProbe is the method a plugin call reaches, and the file it writes shows whether the call
 * ran.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using garnero;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace PoseMod.Tests
{
    /// <summary>
    /// A plugin's static method: writes the text it is given to plugin.txt.
    /// </summary>
    public static class PluginProbe
    {
        /// <summary>
        /// Writes plugin.txt in the working directory. The Plugins test checks for that file to see
        /// whether invokemethodex reached this method.
        /// </summary>
        public static void Receive(string text)
        {
            File.WriteAllText("plugin.txt", text);
        }
    }

    /// <summary>
    /// Files, plugins, keys, the screen, sound, scenes, time, prefs and the camera.
    /// </summary>
    public class SystemCommandTests : Play
    {
        [Fact]
        public void PosesSaveAndLoadInsideThePosesFolder()
        {
            var commands = Run(@"oneframe true
refrotation Spine 0,30,0
refsavepose Player Standing
refrotation Spine 0,0,0
refloadpose Player Standing
refsavepose Player
refsavepose Player ../Escape");
            // Loading Standing restores the 30 degree Spine yaw that was saved before the reset to
            // zero.
            Near(new Vector3(0, 30, 0), Obj("Spine").transform.localEulerAngles);
            // Saving without a name uses the object's name, Player.
            Assert.True(File.Exists("PoseMod/Poses/Player.txt"));
            // Each pose line is tab-separated: the joint name, then its three angles.
            Assert.Contains("Spine\t0\t30\t0", File.ReadAllLines("PoseMod/Poses/Standing.txt"));
            Assert.False(File.Exists("PoseMod/Escape.txt"));
            Assert.StartsWith("Line 7", commands.ErrorMessage);
        }

        [Fact]
        public void Exports()
        {
            Run(@"oneframe true
addcomponent Player PoseModConditions
savechilds childs.txt Player
saveparents parents.txt Head
getgameobjectinfos Player
getobjectcomponents Player");
            // Children are listed depth first, starting with the root itself.
            Assert.Equal(new[] { "Player", "Hips", "Spine", "Head", "LeftArm", "RightArm", "Body" }, File.ReadAllLines("PoseMod/childs.txt"));
            // Parents are listed from Head up to the root.
            Assert.Equal(new[] { "Head", "Spine", "Hips", "Player" }, File.ReadAllLines("PoseMod/parents.txt"));
            var infos = File.ReadAllLines("Game_Data/StreamingAssets/Player Infos.txt");
            Assert.Equal(("Name:Player", "Head"), (infos[0], infos[27]));
            // The file gives the object's path, then its components; only the added
            // PoseModConditions is listed.
            Assert.Equal(new[] { "Path:Player", "Component:PoseModConditions" }, File.ReadAllLines("PoseMod/ObjectComponents.txt"));
        }

        [Fact]
        public void PluginsLoadOnlyFromThePluginsFolder()
        {
            Directory.CreateDirectory("PoseMod/Plugins");
            File.Copy(typeof(PluginProbe).Assembly.Location, "PoseMod/Plugins/probe.dll");
            File.Copy(typeof(PluginProbe).Assembly.Location, "PoseMod/probe.dll");
            // The quotes let "hello plugin" pass as a single argument; the quotes themselves do
            // not reach Receive.
            Run("invokemethodex probe.dll PoseMod.Tests.PluginProbe Receive \"hello plugin\"");
            Assert.Equal("hello plugin", File.ReadAllText("plugin.txt"));
            File.Delete("plugin.txt");
            // "../probe.dll" points at the copy outside the Plugins folder, and the call leaves no
            // plugin.txt.
            Run("invokemethodex ../probe.dll PoseMod.Tests.PluginProbe Receive outside");
            Assert.False(File.Exists("plugin.txt"));
        }

        [Fact]
        public void KeysStartCutscenesOnRelease()
        {
            Write("Wave", "log wave");
            Write("Once", "log once");
            // The binding "E" responds to the "e" key. The true flag on the q binding lets Once
            // run only the first time.
            Run("oneframe true\nkey E Wave false\nkey q Once true");
            for (int i = 0; i < 2; i++)
            {
                UnityHost.PressKey("e");
                UnityHost.PressKey("q");
                Frames(1);
                UnityHost.ReleaseKey("e");
                UnityHost.ReleaseKey("q");
                Frames(2);
            }
            // Two press-and-release rounds give wave twice and once just once, each started after
            // the key is released.
            Assert.Equal(new[] { "wave", "once", "wave" }, UnityHost.Log);
        }

        [Fact]
        public void ScreenImages()
        {
            WritePng("PoseMod/two.png", 0, 0, 0, 255, 0, 0, 0, 255);
            WritePng("PoseMod/three.png", 0, 0, 0, 255, 0, 0, 0, 255, 0, 0, 0, 255);
            Run(@"oneframe true
displayimage two.png 10 20 100 50 one
setimagesize 0 0 0.5 0.25
displayimagefromsize two.png two
displayimage.change one three.png");
            // setimagesize takes fractions of the screen, so 0.5 and 0.25 give the 960 by 270
            // rectangle. displayimage.change gives "one" the 3-pixel-wide three.png but keeps its
            // rectangle.
            Assert.Equal(new[] { "texture 3x1 at (x:10, y:20, width:100, height:50)", "texture 2x1 at (x:0, y:0, width:960, height:270)" }, UnityHost.Drawn);
            Run("removedisplayedimage one");
            Assert.Equal(new[] { "texture 2x1 at (x:0, y:0, width:960, height:270)" }, UnityHost.Drawn);
        }

        [Fact]
        public void Sound()
        {
            File.WriteAllBytes("Game_Data/StreamingAssets/bell.ogg", new byte[] { 1, 2, 3 });
            var commands = Run(@"oneframe true
openwww bell.ogg
waitforwww.mmm
addtothing.audiosource Cube
audiosource.clip.towww
audiosource.pitch 1.5
audiosource.volume 0.5
audiosource.loop true
audiosource.time 2
audiosource.play
disposewww
audiosource.clip.towww");
            var source = Obj("Cube").GetComponent<AudioSource>();
            // The clip is named after the file, without its extension.
            Assert.Equal(("bell", 1.5f, 0.5f, true, 2f, true), (source.clip.name, source.pitch, source.volume, source.loop, source.time, source.isPlaying));
            Assert.StartsWith("Line 12", commands.ErrorMessage);
        }

        [Fact]
        public void Scenes()
        {
            File.WriteAllText("PoseMod/bonus.bundle", "scene Assets/Scenes/Bonus.unity\nscene Assets/Scenes/Garden.unity");
            var loads = new List<string>();
            SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name + " " + mode);
            Write("Scenes", "loadlevel HomeScene\nloadlevel2 1\nloadscene TitleScene\nloadscene2 3\nloadsceneaditive WelcomeScene\nloadsceneaditive2 0\n"
                + "loadscenefrombundle bonus.bundle\nloadsceneaditivefrombundle bonus.bundle Bonus\nloadsceneaditivefrombundle bonus.bundle Garden\nrestartday\nreloadscene");
            kg_PoseMod2.StartCutscene("Scenes", true);
            Frames(13);
            // The numbered loads map to scenes by index: 1 is WelcomeScene, 3 is HomeScene and 0
            // is TitleScene. loadscenefrombundle loads the bundle's first scene, Bonus, and
            // restartday and reloadscene then reload Bonus in Single mode.
            Assert.Equal(new[] { "HomeScene Single", "WelcomeScene Single", "TitleScene Single", "HomeScene Single", "WelcomeScene Additive", "TitleScene Additive",
                "Bonus Single", "Bonus Additive", "Garden Additive", "Bonus Single", "Bonus Single" }, loads);
        }

        [Fact]
        public void TimeAndPhysics()
        {
            Run("oneframe true\ntimescale 0.5\ndectimescale 0.1\nignorecol Player Cube\nenablerigidbody Player false\ngravity.set 0 -5 0");
            // 0.5 minus 0.1 leaves a time scale of 0.4.
            Assert.Equal(0.4f, Time.timeScale, 4);
            Assert.Equal((Obj("Cube").GetComponent<Collider>(), Obj("Player").GetComponent<Collider>()), Physics.ignoredCollisions.Single());
            // Turning off the rigidbody shows up as no gravity and kinematic.
            Assert.Equal((false, true), (Obj("Player").GetComponent<Rigidbody>().useGravity, Obj("Player").GetComponent<Rigidbody>().isKinematic));
            Near(new Vector3(0, -5, 0), Physics.gravity);
            Run("gravity.zerogravity");
            Near(new Vector3(0, -0.01f, 0), Physics.gravity);
            Run("gravity.reset");
            Near(new Vector3(0, -0.1f, 0), Physics.gravity);
        }

        [Fact]
        public void PlayerPrefs()
        {
            Run(@"oneframe true
playerprefstring name Ann
playerpreffloat f 0.5
playerprefint i 3
if ppstring name Ann
log string
if ppfloat f 0.5
log float
if ppint i 3
log int
playerprefdeleteall
if ppint i 0
log deleted");
            Assert.Equal(new[] { "string", "float", "int", "deleted" }, UnityHost.Log);
        }

        [Fact]
        public void CameraAndApplication()
        {
            Run("oneframe true\nflycamera true\nfirstpersoncam true\nscreenshot\nquitapplication");
            UnityHost.PressKey("w");
            Frames(10);
            // With "w" held for 10 frames, the fly camera ends at (0,1,-9).
            Near(new Vector3(0, 1, -9), Obj("Main Camera").transform.position);
            Assert.True(Obj("FirstPersonCamera").activeSelf);
            var shot = Directory.GetFiles("PoseMod/Screenshots", "*.png").Single();
            // The screenshot file begins with the PNG signature bytes 0x89, 'P', 'N', 'G'.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shot).Take(4));
            Assert.True(UnityHost.QuitRequested);
        }
    }
}
