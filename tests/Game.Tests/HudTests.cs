/*
 * Each test drives a normal level and checks what the HUD shows. The first covers score, the
 * friend still to beat and lost hearts. The second covers the pause dialog freezing the hero until
 * Resume and Home going back to the menu.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class HudTests
    {
        [Fact]
        public void HudShowsTheRunAndTheFriendToBeat()
        {
            var host = ToLevel(() =>
            {
                // The name0, userId0 and score0 keys form one cached leaderboard entry, which the
                // HUD uses as the friend to beat.
                PlayerPrefs.SetString("name0", "Bo");
                PlayerPrefs.SetString("userId0", "u2");
                PlayerPrefs.SetString("score0", "5000");
            });
            host.Frames(50);
            Manager.ChangePlayerHealth(-1);
            host.Frames(1);

            Assert.Equal(Manager.GetScore().ToString(), Text("Score"));
            // The to-beat text is the friend's 5000 minus the current score. After the score
            // passes 5000 the ToBeat object is gone.
            Assert.Equal((5000 - Manager.GetScore()).ToString(), Text("ToBeatText"));
            Manager.IncreasePlayerScore(5000);
            host.Frames(1);
            Assert.Null(Find("ToBeat"));
            Assert.Equal("Life Lost", Text("LifeLost"));
            // One lost life leaves Heart3 fully visible and fades Heart2 to alpha 0.
            Assert.Equal(1, Find("Heart3").GetComponent<SpriteRenderer>().color.a);
            Assert.Equal(0, Find("Heart2").GetComponent<SpriteRenderer>().color.a);
        }

        [Fact]
        public void PauseStopsTheHeroUntilResumeAndHomeLeavesTheRun()
        {
            var host = ToLevel();
            host.Frames(5);
            host.Click("Pause");
            Assert.Equal("Paused", DialogTitle);
            // The hero's x position is sampled while paused, so any movement over the next frames
            // would fail the equality.
            float x = Manager.Player.transform.position.x;
            host.Frames(5);
            Assert.Equal(x, Manager.Player.transform.position.x);

            host.Click("Resume");
            host.Frames(5);
            Assert.True(Manager.Player.transform.position.x > x);

            host.Click("Pause");
            host.Click("Home");
            host.Frames(3);
            Assert.Equal(1, Scene);
        }
    }
}
