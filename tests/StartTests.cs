/*
 * Checks the game start and the scene hooks, which run the cutscene written for each opened scene.
 * It also checks that the PoseMod menu draws one button per cutscene, runs the one clicked, and
 * can be closed or disabled by either hooks or script commands.
 */
using garnero;
using PoseModExample;
using UnityEngine;
using Xunit;

namespace PoseMod.Tests
{
    /// <summary>
    /// The game's start, its scene hooks and the PoseMod menu.
    /// </summary>
    public class StartTests : Play
    {
        [Fact]
        public void GameStartMakesThePoseModObjectThatSurvivesASceneLoad()
        {
            var poseMod = Obj("PoseMod");
            Game.Open("HomeScene");
            // The != check goes through Unity's overloaded ==, which treats a destroyed object as
            // null.
            Assert.True(poseMod != null);
            Assert.NotNull(poseMod.GetComponent<kg_PoseMod2>());
        }

        [Fact]
        public void SceneHooksStartTheScenesCutscene()
        {
            Write("TitleScene", "log title");
            Write("WelcomeScene", "log welcome");
            Write("SchoolScene", "_test");
            Write("HomeScene", "oneframe true\nseteditobjecttoeditcharacter\nif editobjectnearpoint 0,0,0 1\nlog home-player");
            Game.Open("TitleScene");
            Game.Open("WelcomeScene");
            Game.Open("SchoolScene");
            // SchoolScene's "_test" script logs nothing but leaves Player at (5,5,5). HomeScene's
            // check later finds the Player back within 1 of the origin.
            Near(new Vector3(5, 5, 5), Obj("Player").transform.position);
            Game.Open("HomeScene");
            Assert.Equal(new[] { "title", "welcome", "home-player" }, UnityHost.Log);
        }

        [Fact]
        public void TheMenuShowsAButtonACutsceneAndRunsTheOneClicked()
        {
            Write("Alpha", "log alpha");
            Write("Beta", "log beta");
            PoseModChan.OnOpenMenu();
            Frames(1);
            Assert.Equal(new[] { "button Alpha", "button Beta" }, UnityHost.Drawn);
            Assert.True(UnityHost.ClickButton("Beta"));
            Frames(1);
            Assert.Equal(new[] { "beta" }, UnityHost.Log);
            // Clicking a button runs that cutscene and removes all the buttons.
            Assert.Empty(UnityHost.Drawn);
            Run("openmenu");
            Assert.Contains("button Alpha", UnityHost.Drawn);
            PoseModChan.OnCloseMenu();
            Frames(1);
            Assert.Empty(UnityHost.Drawn);
            // openmenu and closeMenu in the same one-frame script leave nothing drawn.
            Run("oneframe true\nopenmenu\ncloseMenu");
            Assert.Empty(UnityHost.Drawn);
            Run("enableposemodmenu false");
            PoseModChan.OnOpenMenu();
            Frames(1);
            // After "enableposemodmenu false", the open-menu hook draws no buttons.
            Assert.Empty(UnityHost.Drawn);
        }
    }
}
