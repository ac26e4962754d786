/*
 * Tests of the cutscene runner: how many lines run each frame, holding and waiting, cutscenes kept
 * across scene loads, parsing of lines, error reporting, conditions and random values.
 */
using System.Linq;
using garnero;
using UnityEngine;
using Xunit;

namespace PoseMod.Tests
{
    /// <summary>
    /// Running a cutscene, conditions and random values.
    /// </summary>
    public class RunnerTests : Play
    {
        [Fact]
        public void RunsOneLineAFrameUntilOneFrameIsSet()
        {
            // Without oneframe, one line runs per frame. After oneframe true, the remaining lines
            // all run within one frame, and on the next frame the finished cutscene's object is
            // gone.
            Run("log one\nlog two\noneframe true\nlog three\nlog four");
            Assert.Equal(new[] { "one" }, UnityHost.Log);
            Frames(1);
            Assert.Equal(new[] { "one", "two" }, UnityHost.Log);
            Frames(1);
            Assert.Equal(new[] { "one", "two", "three", "four" }, UnityHost.Log);
            Frames(1);
            Assert.True(GameObject.Find("Cutscene Test") == null);
        }

        [Fact]
        public void HoldFrameAndWaitHoldTheLine()
        {
            // wait 0.5 at the default 0.02 s a frame needs 25 frames, so after 20 frames it is
            // still waiting and 10 more carry it past.
            Run("holdframe true\nlog never", 5);
            Assert.DoesNotContain("never", UnityHost.Log);
            Run("wait 0.5\nlog waited", 20);
            Assert.DoesNotContain("waited", UnityHost.Log);
            Frames(10);
            Assert.Contains("waited", UnityHost.Log);
        }

        [Fact]
        public void StartCutsceneWithKeepSurvivesALoadedScene()
        {
            Write("Kept", "log kept-started\nloadscene HomeScene\nlog kept-after-load");
            Write("Lost", "log lost-started\nloadscene HomeScene\nlog lost-after-load");
            // Both cutscenes log and then ask for HomeScene. The single-mode load destroys root
            // objects that are not kept, so only Kept goes on to its last line.
            Run("oneframe true\nstartcutscene Kept true\nstartcutscene Lost", 5);
            Assert.Equal(new[] { "kept-started", "lost-started", "kept-after-load" }, UnityHost.Log);
            Assert.Equal("HomeScene", Application.loadedLevelName);
        }

        [Fact]
        public void ReadsQuotesOverloadsDotsAndComments()
        {
            // The // line and the empty line are skipped, so Player stays at the origin. Quotes
            // keep a name with a space whole, vectors may be comma-joined, and dotted command
            // names such as light.create are accepted.
            Run("oneframe true\n// refposition Player 9 9 9\n\nnewempty \"Two Words\" 1,2,3\nrefrotation \"Two Words\" 10 20 30\nrefrotation \"Two Words\" 0,0,45,1\nlight.create Lamp Spot 40 7");
            Near(new Vector3(1, 2, 3), Obj("Two Words").transform.position);
            Near(new Vector3(10, 20, 30), Obj("Two Words").transform.eulerAngles);
            Near(Vector3.zero, Obj("Player").transform.position);
            Assert.Equal(40, Obj("Lamp").GetComponent<Light>().spotAngle);
        }

        [Fact]
        public void ABadLineIsRecordedAndTheNextLineRuns()
        {
            var commands = Run("oneframe true\nnosuchcommand 1\nrefposition Player 1,2\nlog next");
            Assert.StartsWith("Line 3: refposition Player 1,2", commands.ErrorMessage);
            Assert.Contains(UnityHost.Log, line => line.StartsWith("Line 2: nosuchcommand 1"));
            Assert.Equal("next", UnityHost.Log.Last());
        }

        [Fact]
        public void AMissingCutsceneIsLoggedAndNothingRuns()
        {
            // No cutscene file exists, so a message is logged and no cutscene object is created.
            kg_PoseMod2.StartCutscene("Missing", false);
            Assert.Contains(UnityHost.Log, line => line.StartsWith("Cutscene not found"));
            Assert.DoesNotContain(UnityHost.Objects, g => g.name == "Cutscene Missing");
        }

        [Fact]
        public void AFalseConditionSkipsTheNextLine()
        {
            UnityHost.PressKey("w");
            Run(@"oneframe true
if exists Cube
log exists
if exists Nothing
log nothing-exists
if active FirstPersonCamera
log first-person-active
if key w
log key
if objectnearpoint Cube 3,0,0 0.5
log near-point
if objectnearotherobject Cube Player 1
log near-other
seteditobject Cube
if editobjectnearpoint 3 0 0 1
log edit-near-point
if editobjectnearotherobject Player 1
log edit-near-other
playerprefint n 3
playerprefstring s text
if ppint n 3
log ppint
if pint n 3
log pint
if ppstring s text
log ppstring
if equal 2 2
log equal
if notequal 2 2
log notequal
if larger 3 3
log larger-when-equal
if larger 4 3
log larger
if istrue false
log istrue");
            // The expected log shows which conditions hold. larger is strict, so 3 3 fails. pint
            // fails where ppint with the same key passes. The Cube is within 0.5 of (3,0,0) but
            // not within 1 of Player.
            Assert.Equal(new[] { "exists", "key", "near-point", "edit-near-point", "ppint", "ppstring", "equal", "larger" }, UnityHost.Log);
        }

        [Fact]
        public void RandomLandsInsideTheRange()
        {
            // intrange and floatrange set the bounds that random then uses. Twenty draws of each
            // must land inside those bounds, ends included, and at least one int must differ from
            // 2 so that a value stuck at the low end fails.
            Run("oneframe true\nintrange 2 5\nfloatrange 1.5 2.5\n" + string.Concat(Enumerable.Range(0, 20).Select(i => $"playerprefint i{i} random\nplayerpreffloat f{i} random\n")));
            Assert.All(Enumerable.Range(0, 20), i => Assert.InRange(PlayerPrefs.GetInt("i" + i), 2, 5));
            Assert.All(Enumerable.Range(0, 20), i => Assert.InRange(PlayerPrefs.GetFloat("f" + i), 1.5f, 2.5f));
            Assert.Contains(Enumerable.Range(0, 20), i => PlayerPrefs.GetInt("i" + i) != 2);
        }
    }
}
