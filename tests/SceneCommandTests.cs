/*
 * Runs short command scripts against a small scene of Player, Cube, Sun and other objects, then
 * checks the resulting transforms, objects, assets, textures, colours, lights, models and
 * animations. Most scripts start with "oneframe true" and are checked right after Run returns;
 * TimedMotionsHoldUntilDone instead checks between frames. Each script is built so that later
 * lines read values that earlier lines set. The Joint helper finds the nested joints that the
 * model-merging commands leave under the Player.
 */
using System.IO;
using System.Linq;
using PoseModExample;
using UnityEngine;
using Xunit;

namespace PoseMod.Tests
{
    /// <summary>
    /// What the commands do to the scene's objects.
    /// </summary>
    public class SceneCommandTests : Play
    {
        private static Transform Joint(string name, string parent)
        {
            // Matches on both the joint's name and its parent's name, so "Hips" under "Hips" picks
            // the copied joint nested beneath the Player's own. The && evaluates parent only for
            // name matches, and First throws if nothing matches.
            return Obj("Player").GetComponentsInChildren<Transform>(true).First(t => t.name == name && t.parent.name == parent);
        }

        [Fact]
        public void Transforms()
        {
            var commands = Run(@"oneframe true
newempty Parent 1,2,3
newempty Kid 0,0,0
refposition Kid 1 1 1
refrotation Kid 0,90,0
refscale Kid 2 2 2
attach Kid Parent
reflocalrotation3 Kid 0 10 0
newempty A3 4,0,0
attach3 A3 Parent false
newempty A2 4,0,0
attach2 A2 Parent true
newempty A4 4,0,0
attach4 A4 Parent true
newempty Box 0,0,0
refpositionref Box A4
refscaleref Box Kid
refrotationref Box Kid
newempty Local 0,0,0
reflocalpositionref Local Kid
deattach Kid
duplicate2 Player Copy 10,0,0 0,0,0
refscale Body 3,3,3
refpositionchildsref Player Copy
refscalechildsref Player Copy
attach5 Player Copy
rotatetowards Player Cube");
            Assert.Equal("", commands.ErrorMessage);
            var kid = Obj("Kid").transform;
            Assert.Null(kid.parent);
            // Kid keeps its world pose after deattach: (1,1,1) from refposition, and (0,10,0),
            // which it got as a local rotation under the unrotated Parent.
            Near(new Vector3(1, 1, 1), kid.position);
            Near(new Vector3(0, 10, 0), kid.eulerAngles);
            // attach3 with false keeps A3's (4,0,0) as local coordinates, so under Parent at
            // (1,2,3) it lands at (5,2,3).
            Near(new Vector3(5, 2, 3), Obj("A3").transform.position);
            Near(Vector3.zero, Obj("A2").transform.position);
            // Box copied A4's position, which attach4 with true left at Parent's (1,2,3). Its
            // scale and rotation came from Kid.
            Near(new Vector3(1, 2, 3), Obj("Box").transform.position);
            Near(new Vector3(2, 2, 2), Obj("Box").transform.localScale);
            Near(new Vector3(0, 10, 0), Obj("Box").transform.eulerAngles);
            // reflocalpositionref ran while Kid was still under Parent, so it copied Kid's local
            // offset (1,1,1) minus (1,2,3) = (0,-1,-2). Local has no parent, so that is also its
            // world position.
            Near(new Vector3(0, -1, -2), Obj("Local").transform.position);
            // After attach5 the Copy's joints sit under the Player's joints with the same names.
            // The Hips copy is at the origin, and the Body copy carries the 3,3,3 scale.
            Near(Vector3.zero, Joint("Hips", "Hips").position);
            Near(new Vector3(3, 3, 3), Joint("Body", "Body").localScale);
            // Player at the origin facing Cube at (3,0,0) looks along +x, which gives a yaw of 90.
            Near(new Vector3(0, 90, 0), Obj("Player").transform.eulerAngles);
        }

        [Fact]
        public void TimedMotionsHoldUntilDone()
        {
            Run(@"refposition Player 3,0,3
refmovesomething Player Cube 0.1 10
log moved
smoothposition Cube 0,0,0 5
smoothrotation3 Cube 0,90,0 5
smoothrotation3 Sun 0,-90,0 5
refmovevector3 Player 0.1 10 0 1 0
log done", 4);
            // The log is still empty right after Run, because each log line waits until the timed
            // motion before it has finished.
            Assert.Empty(UnityHost.Log);
            Frames(300);
            Assert.Equal(new[] { "moved", "done" }, UnityHost.Log);
            var player = Obj("Player").transform.position;
            Assert.Equal(3, player.x, 3);
            // refmovesomething moves Player from (3,0,3) toward Cube at 0.1 per step, so z ends in
            // a range rather than at an exact value. refmovevector3 then lifts y along (0,1,0).
            Assert.InRange(player.z, 1.7f, 2.1f);
            Assert.InRange(player.y, 1, 1.4f);
            Near(Vector3.zero, Obj("Cube").transform.position);
            Near(new Vector3(0, 90, 0), Obj("Cube").transform.eulerAngles);
            // Euler angles read back in [0,360), so the Sun's -90 yaw shows up as 270.
            Near(new Vector3(0, 270, 0), Obj("Sun").transform.eulerAngles);
        }

        [Fact]
        public void EditObject()
        {
            // Each "if editobjectnearpoint" gates the log line after it. A label appears only if
            // the command before it made the expected object (Cube at (3,0,0) or Player at the
            // origin) the edit object.
            var commands = Run(@"oneframe true
seteditobject Cube
if editobjectnearpoint 3,0,0 0.1
log seteditobject
editobject Player
if editobjectnearpoint 0,0,0 0.1
log editobject
seteditobj Cube
if editobjectnearpoint 3,0,0 0.1
log seteditobj
findtransform Player
if editobjectnearpoint 0,0,0 0.1
log findtransform
findtransformat 3,0,0 0.5
if editobjectnearpoint 3,0,0 0.1
log findtransformat
objposition 3,0,0 7,0,0 0.5
objposition 50,50,50 9,9,9");
            Assert.Equal(new[] { "seteditobject", "editobject", "seteditobj", "findtransform", "findtransformat" }, UnityHost.Log);
            // The first objposition moves whatever lies within 0.5 of (3,0,0), which is Cube, to
            // (7,0,0). The second aims at (50,50,50), where nothing is, and the Player stays at
            // the origin.
            Near(new Vector3(7, 0, 0), Obj("Cube").transform.position);
            Assert.Same(Obj("Cube"), commands.EditObj);
            Near(Vector3.zero, Obj("Player").transform.position);
        }

        [Fact]
        public void Objects()
        {
            var commands = Run(@"oneframe true
newempty Empty 1,0,0
adddestinationspot Spot 1 2 3 0 45 0
duplicate Cube Cube2
duplicate2 Cube Cube3 0,5,0 0,0,0
duplicatechild Player Head Head2
loadprefab Cube 0,0,9 0,0,0
destroy Cube2
activate Particles false
activatechild Player Spine false
activatechildall Player Head false
enablegameobject FirstPersonCamera true
renameref Empty Renamed
renamerefchild Player LeftArm Arm
renamerefchildall Player RightArm Arm
setlayer Cube 8
addcomponent Player AudioSource
addcomponent Spot garnero.PoseModConditions
addrigidbody Spot
enablegameobjectcomponents Spot false
dontdestroyonload Spot");
            Assert.Equal("", commands.ErrorMessage);
            Near(new Vector3(1, 0, 0), Obj("Renamed").transform.position);
            var spot = Obj("Spot");
            Near(new Vector3(0, 45, 0), spot.transform.eulerAngles);
            Assert.False(spot.GetComponent<garnero.PoseModConditions>().enabled);
            Assert.NotNull(spot.GetComponent<Rigidbody>());
            Assert.NotNull(Obj("Player").GetComponent<AudioSource>());
            Near(new Vector3(0, 5, 0), Obj("Cube3").transform.position);
            Assert.DoesNotContain(UnityHost.Objects, g => g.name == "Cube2");
            Assert.Null(Obj("Head2").transform.parent);
            // loadprefab adds a second object named Cube at z = 9, while the original Cube
            // remains.
            Assert.Contains(UnityHost.Objects, g => g.name == "Cube" && g.transform.position.z == 9);
            Assert.False(Obj("Particles").activeSelf);
            Assert.False(Obj("Spine").activeSelf);
            Assert.False(Obj("Head").activeSelf);
            Assert.True(Obj("FirstPersonCamera").activeSelf);
            // renamerefchild renamed LeftArm and renamerefchildall renamed RightArm, so two
            // children are now called Arm.
            Assert.Equal(2, Obj("Player").GetComponentsInChildren<Transform>(true).Count(t => t.name == "Arm"));
            Assert.Equal(8, Obj("Cube").layer);
            Game.Open("HomeScene");
            // The check uses != rather than Assert.NotNull because UnityEngine.Object overloads ==
            // to report destroyed objects as null. Spot survived the scene load because of
            // dontdestroyonload, but Renamed did not.
            Assert.True(spot != null);
            Assert.DoesNotContain(UnityHost.Objects, g => g.name == "Renamed");
            Run("deleteall\nlog after");
            // deleteall leaves only these two objects. The "after" line is checked only once a
            // frame has run.
            Assert.Equal(new[] { "PoseMod", "Cutscene Test" }, UnityHost.Objects.Select(g => g.name));
            Frames(1);
            Assert.Contains("after", UnityHost.Log);
        }

        [Fact]
        public void AssetBundles()
        {
            // The bundle file lists the assets Hat and Hair. In the first script, skinmeshchange
            // gives Body the mesh of the most recently loaded asset, Hat.
            File.WriteAllText("PoseMod/clothes.bundle", "asset Hat\nasset Hair\n");
            var commands = Run(@"oneframe true
assetbundle.createfromfile clothes.bundle
assetbundle.loadasync Hair
newasset MyHair
assetbundle.loadasync Hat
newasset2 MyHat 1 2 3 0 0 0
skinmeshchange
assetbundle.unload");
            Assert.Equal("", commands.ErrorMessage);
            Assert.Equal("Hat", Obj("Body").GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
            Near(new Vector3(1, 2, 3), Obj("MyHat").transform.position);
            commands = Run(@"oneframe true
skinmeshchange2 MyHair
assetbundle.createfromfile clothes.bundle
assetbundle.unload
assetbundle.loadasync Hat
newasset Gone");
            Assert.Equal("Hair", Obj("Body").GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
            // After the unload, loading Hat and then running newasset fails. The error starts with
            // the failing line's number and text.
            Assert.StartsWith("Line 6: newasset Gone", commands.ErrorMessage);
        }

        [Fact]
        public void Textures()
        {
            WritePng("PoseMod/a.png", 255, 0, 0, 255, 255, 0, 0, 255);
            WritePng("PoseMod/b.png", 0, 0, 255, 255, 0, 0, 255, 0);
            var commands = Run(@"oneframe true
opentexture a.png
opentexture2 b.png
mergetex
texture 1 Cube
subtextures Cube 0
seteditobject Player
reftexture 0 b.png");
            Assert.Equal("", commands.ErrorMessage);
            var cube = Obj("Cube").GetComponent<MeshRenderer>().materials;
            var merged = ((Texture2D)cube[1].mainTexture).GetPixels();
            // In the merge, b's opaque blue first pixel covers a's red. Where b's second pixel has
            // zero alpha, a's red shows through.
            Assert.Equal(new[] { new Color(0, 0, 1, 1), new Color(1, 0, 0, 1) }, merged);
            // subtextures Cube 0 makes material 0 use the very same texture object that "texture
            // 1" put on material 1.
            Assert.Same(cube[1].mainTexture, cube[0].mainTexture);
            var body = (Texture2D)Obj("Body").GetComponent<SkinnedMeshRenderer>().material.mainTexture;
            // reftexture 0 applied b.png to the edit object Player's Body, including b's
            // transparent second pixel.
            Assert.Equal(new Color(0, 0, 1, 0), body.GetPixels()[1]);
        }

        [Fact]
        public void ColoursAndShaders()
        {
            var commands = Run(@"oneframe true
renderercolor Cube 1 0 0
renderercolor2 Cube 1 0,1,0
skinnedmeshcolor Player 1,0,1
childmeshcolor Player Body 0.5,0.5,0.5,0.5
changematerialshader.throughfind Cube 0 Standard
changematerialshader.throughrenderer Player 0 Cube 0
changeshaderfloat.throughfind Cube 1 _Glossiness 0.5
changeshaderint.throughfind Cube 1 _Mode 2");
            Assert.Equal("", commands.ErrorMessage);
            var cube = Obj("Cube").GetComponent<MeshRenderer>().materials;
            var body = Obj("Body").GetComponent<SkinnedMeshRenderer>().material;
            Assert.Equal(new Color(1, 0, 0), cube[0].color);
            Assert.Equal(new Color(0, 1, 0), cube[1].color);
            // childmeshcolor ran after skinnedmeshcolor, so its half-grey value replaced the
            // magenta on Body.
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), body.color);
            // throughrenderer copied Cube's material 0 shader, which the line before had set to
            // Standard.
            Assert.Equal("Standard", body.shader.name);
            Assert.Equal(0.5f, cube[1].floats["_Glossiness"]);
            Assert.Equal(2, cube[1].ints["_Mode"]);
        }

        [Fact]
        public void LightAndLook()
        {
            var commands = Run(@"oneframe true
light.create Lamp Point 0 0
light.color Lamp 1,0,0
light.enabled Lamp false
light.brightness Lamp 3
fog.enabled true
fog.color 0.5,0.5,0.5
fog.density 0.2
fog.startdistance 1
fog.enddistance 50
sun.color 1,1,0
renderambientlight 0.1,0.1,0.1
replaceskybox Cube
updateoffscreen Body true
toggleallparticlesystems false");
            Assert.Equal("", commands.ErrorMessage);
            var lamp = Obj("Lamp").GetComponent<Light>();
            // light.brightness 3 becomes the light's intensity.
            Assert.Equal((LightType.Point, new Color(1, 0, 0), false, 3f), (lamp.type, lamp.color, lamp.enabled, lamp.intensity));
            Assert.Equal((true, 0.2f, 1f, 50f), (RenderSettings.fog, RenderSettings.fogDensity, RenderSettings.fogStartDistance, RenderSettings.fogEndDistance));
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f), RenderSettings.fogColor);
            Assert.Equal(new Color(1, 1, 0), Obj("Sun").GetComponent<Light>().color);
            Assert.Equal(new Color(0.1f, 0.1f, 0.1f), RenderSettings.ambientLight);
            // replaceskybox uses Cube's material object itself as the skybox.
            Assert.Same(Obj("Cube").GetComponent<MeshRenderer>().material, RenderSettings.skybox);
            Assert.True(Obj("Body").GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen);
            Assert.False(Obj("Particles").GetComponent<ParticleSystem>().enableEmission);
        }

        [Fact]
        public void Models()
        {
            var commands = Run(@"oneframe true
duplicate2 Player Outfit 5,0,0 0,0,0
renamerefchild Outfit Head ignore_Head
attachskinnedmesh Outfit Player
duplicate2 Player Outfit2 5,0,0 0,0,0
attachskinnedmeshwithprefix Outfit2 Player o_
shape Player Blink 80");
            Assert.Equal("", commands.ErrorMessage);
            Near(Vector3.zero, Joint("Spine", "Spine").position);
            // ignore_Head is not merged. It stays under Outfit's Spine, which now hangs under
            // Player's Spine, so its grandparent is named Spine.
            Assert.Equal("Spine", Joint("ignore_Head", "Spine").parent.parent.name);
            // With the o_ prefix, Outfit2's hips become o_Hips under Player's Hips, at zero local
            // offset.
            Near(Vector3.zero, Joint("o_Hips", "Hips").localPosition);
            // Blink is index 1 in Body's blend shapes, and shape sets its weight to 80.
            Assert.Equal(80, Obj("Body").GetComponent<SkinnedMeshRenderer>().blendShapeWeights[1]);
        }

        [Fact]
        public void Animations()
        {
            var commands = Run(@"oneframe true
anim.play Player Walk
anim.speed Player Walk 2
anim.loop Player Walk true
anim.weight Player Idle 0.5
anim.setname Player Wave Greet
refexistinganimationcrossfade Player Greet
newempty Doll 0,0,0
addcomponent Doll Animation
addanimationsfrom Player Doll
objectanimationplay Doll Idle
listallobjectanims Player");
            Assert.Equal("", commands.ErrorMessage);
            var player = Obj("Player").GetComponent<Animation>();
            // The crossfade targets Wave under its new name, Greet.
            Assert.Equal("Greet", player.playing.name);
            Assert.Equal((2f, WrapMode.Loop), (player["Walk"].speed, player["Walk"].wrapMode));
            Assert.Equal(0.5f, player["Idle"].weight);
            Assert.Equal("Idle", Obj("Doll").GetComponent<Animation>().playing.name);
            // The listing shows the clips in order, with Wave already renamed to Greet.
            Assert.Equal(new[] { "Idle", "Walk", "Greet" }, File.ReadAllLines("Game_Data/StreamingAssets/Player Animations.txt"));
            Run("anim.stop Player");
            Assert.Null(player.playing);
        }
    }
}
