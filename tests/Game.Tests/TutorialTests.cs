/*
 * Walks through the tutorial scene, reached from the menu's Play and Tutorial buttons. The tests
 * check that trigger zones open explanation dialogs that pause the hero and show only once. They
 * also check that the ending trigger leaves the scene and that a lost life is explained before the
 * hero is moved.
 */
using Assets.Scripts.Enums;
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class TutorialTests
    {
        private static Example.Host ToTutorial()
        {
            var host = ToMenu();
            host.Click("Play");
            host.Click("Tutorial");
            host.Frames(3);
            return host;
        }

        [Fact]
        public void TutorialTriggersExplainOnceAndTheEndingOneEndsTheRun()
        {
            var host = ToTutorial();
            Assert.Equal(8, Scene);
            Assert.Equal(GameStates.InTutorial, Manager.GameState);

            host.Touch("TutorialJump");
            Assert.Equal("Jumping", DialogTitle);
            float x = Manager.Player.transform.position.x;
            host.Frames(3);
            // While the dialog is open the hero does not move, and after Understood it runs on.
            Assert.Equal(x, Manager.Player.transform.position.x);
            host.Click("Understood");
            host.Frames(3);
            Assert.True(Manager.Player.transform.position.x > x);
            // Touching the same trigger again opens nothing, so each explanation is shown only
            // once.
            host.Touch("TutorialJump");
            Assert.Null(DialogTitle);

            host.Touch("TutorialSlide");
            // The slide explanation offers Quit Tutorial. Answering No to the confirmation closes
            // every dialog and keeps the tutorial running.
            host.Click("Quit Tutorial");
            Assert.Equal("Quit?", DialogTitle);
            host.Click("No");
            Assert.Null(DialogTitle);

            host.Touch("TutorialEnd");
            // The ending trigger's button leaves the tutorial for scene 3.
            host.Click("Okay Lets Stop!");
            host.Frames(3);
            Assert.Equal(3, Scene);
        }

        [Fact]
        public void ALostLifeInTheTutorialIsExplainedBeforeTheHeroIsMovedToSafety()
        {
            var host = ToTutorial();
            host.Frames(5);
            Manager.ChangePlayerHealth(-1);
            Assert.Equal("Life Lost", DialogTitle);
            // The hero keeps the Player tag until the life-lost dialog is closed. It is then
            // retagged Nothing and sent upward.
            Assert.Equal("Player", Manager.Player.tag);

            host.Click("Understood");
            host.Frames(12);

            Assert.Equal("Nothing", Manager.Player.tag);
            Assert.True(Manager.Player.GetComponent<Rigidbody2D>().velocity.y > 0);
        }
    }
}
