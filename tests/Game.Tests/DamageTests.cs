using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class DamageTests
    {
        [Fact]
        public void HazardsCostHeartsAndALostLifeMovesTheHeroToSafety()
        {
            var host = ToLevel();
            host.Frames(2);
            var section = Place("EasySection2");
            // The second touch costs nothing, because the first already left the hero not alive,
            // so health reads 2 rather than 1.
            host.Touch("Spikes");
            host.Touch("Spikes");
            Assert.Equal(2, Manager.PlayerHealth);
            Assert.False(Manager.Player.IsAlive);
            host.Frames(2);
            // A red channel of 0.1 marks the dimmed ground while the hero is down, and it returns
            // to 1 once the hero is alive again.
            Assert.Equal(0.1f, Find("FirstGround").GetComponent<SpriteRenderer>().color.r);

            host.Frames(12);
            // While down, the hero keeps moving right. A BoxCollider2D trigger named
            // SafePlaceTrigger, touched by the hero, brings it back with its Player tag.
            Assert.True(Manager.Player.GetComponent<Rigidbody2D>().velocity.x > 0);
            var safe = new GameObject("SafePlaceTrigger");
            safe.AddComponent<BoxCollider2D>().isTrigger = true;
            host.Touch(safe, Hero);
            host.Frames(2);

            Assert.True(Manager.Player.IsAlive);
            Assert.Equal("Player", Hero.tag);
            Assert.Equal(1, Find("FirstGround").GetComponent<SpriteRenderer>().color.r);
            host.Touch("Hole");
            Assert.Equal(1, Manager.PlayerHealth);
        }

        [Fact]
        public void ASpikeBlockHurtsAgainWhenItsSectionIsReused()
        {
            var host = ToLevel();
            host.Frames(2);
            var section = Place("EasySection2");
            host.Touch("Spikes");
            // Deactivating and reactivating the section imitates its reuse. After the hero
            // recovers, the same spikes must hurt again, leaving one heart.
            section.SetActive(false);
            section.SetActive(true);
            host.Frames(14);
            var safe = new GameObject("SafePlaceTrigger");
            safe.AddComponent<BoxCollider2D>().isTrigger = true;
            host.Touch(safe, Hero);
            host.Frames(2);

            host.Touch("Spikes");

            Assert.Equal(1, Manager.PlayerHealth);
        }

        [Fact]
        public void TheKillerWallEndsTheRunAndStoresItsResult()
        {
            var host = ToLevel();
            host.Frames(30);
            Place("HardSection1");
            int score = Manager.GetScore();

            host.Touch("KillerWall");
            host.Frames(3);

            Assert.Equal(3, Scene);
            Assert.Equal(score, PlayerPrefs.GetInt("Score"));
            Assert.Equal(GameStates.InMenu, Manager.GameState);
        }

        [Fact]
        public void NoHeartsLeftOnLevelTwoOffersAnExtraLifeVideo()
        {
            // A stored NumberOfVideos of 2 still allows the offer. A finished video restores one
            // heart, raises the count to 3 and keeps the level in scene 2.
            var host = ToLevel(() => PlayerPrefs.SetInt("NumberOfVideos", 2));
            host.Frames(2);
            Advertisement.SetReadyForTest(true, ShowResult.Finished);
            // Setting one heart directly and then taking it away reaches the last-heart path
            // without touching a hazard.
            Manager.PlayerHealth = 1;

            Manager.ChangePlayerHealth(-1);
            Assert.Equal("Extra Life!", DialogTitle);
            host.Click("Watch Video");

            Assert.Equal(1, Manager.PlayerHealth);
            Assert.Equal(3, PlayerPrefs.GetInt("NumberOfVideos"));
            Assert.Equal(2, Scene);
        }

        [Fact]
        public void AnExtraLifeVideoThatIsNotReadyOrFailsEndsTheRun()
        {
            // No SetReadyForTest call precedes this first case, which expects the video not to
            // play and the run to end in scene 3 within three frames.
            var host = ToLevel();
            host.Frames(2);
            Manager.PlayerHealth = 1;
            Manager.ChangePlayerHealth(-1);
            host.Click("Watch Video");
            host.Frames(3);
            Assert.Equal(3, Scene);

            host = ToLevel();
            host.Frames(2);
            // In the second case the service is ready but the show fails. An Error dialog appears,
            // and Continue then ends the run.
            Advertisement.SetReadyForTest(true, ShowResult.Failed);
            Manager.PlayerHealth = 1;
            Manager.ChangePlayerHealth(-1);
            host.Click("Watch Video");
            Assert.Equal("Error", DialogTitle);
            host.Click("Continue");
            host.Frames(3);
            Assert.Equal(3, Scene);
        }

        [Fact]
        public void WithoutTheVideoALostLastHeartEndsTheRun()
        {
            // With NumberOfVideos at 4, no video dialog is clicked and the lost last heart leads
            // to scene 3 within three frames.
            var host = ToLevel(() => PlayerPrefs.SetInt("NumberOfVideos", 4));
            host.Frames(2);
            Manager.PlayerHealth = 1;

            Manager.ChangePlayerHealth(-1);
            host.Frames(3);

            Assert.Equal(3, Scene);
        }
    }
}
