/*
 * Plays the level through keyboard input, simulated touches and the physics body to check how the
 * hero moves and which quest objectives each move raises. Objectives subscribes to the
 * broadcaster's QuestInteractionEventHandler and returns the list it fills, so a test calls it
 * once after loading and inspects the list later. Hero fetches the player's Rigidbody2D again on
 * every access. The first test seeds talents and shop items in PlayerPrefs through its launch
 * lambda.
 */
using System.Collections.Generic;
using System.Linq;
using Assets;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.LevelScripts;
using Assets.Scripts.Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class RunTests
    {
        private static List<QuestType> Objectives()
        {
            // The handler captures this list, so the returned list keeps growing as later events
            // fire.
            var raised = new List<QuestType>();
            Broadcaster.Instance.QuestInteractionEventHandler += (sender, e) => raised.Add(e.QuestType);
            return raised;
        }

        private static Rigidbody2D Hero { get { return Manager.Player.GetComponent<Rigidbody2D>(); } }

        [Fact]
        public void ARunAppliesTalentsAndOffersShopBoostersAsAbilities()
        {
            var host = ToLevel(() =>
            {
                PlayerPrefs.SetInt("Tree1Tier4Talent1", 1);
                PlayerPrefs.SetInt("Tree3Tier4Talent1", 1);
                PlayerPrefs.SetInt("ShopItemMultiplier", 3);
                PlayerPrefs.SetInt("Multiplier", 1);
            });
            host.Frames(2);

            // The two seeded tier-4 talents are expected to raise health to 4 and lower the stars
            // needed to 2. As a result Star3 does not exist and the fourth heart shows only its
            // back.
            Assert.Equal(4, Manager.PlayerHealth);
            Assert.Equal(2, Manager.StarsNeeded);
            Assert.Null(Find("Star3"));
            Assert.Equal(0, Find("Heart4").GetComponent<SpriteRenderer>().color.a);
            Assert.Equal(1, Find("Heart4Back").GetComponent<SpriteRenderer>().color.a);
            Assert.Equal("MultiplierBooster", Find("Ability1").GetComponent<Image>().sprite.name);

            // Using the booster spends one of the three stored multiplier items.
            host.Click("Ability1");
            host.Frames(1);

            Assert.Equal(2, PlayerPrefs.GetInt("ShopItemMultiplier"));
            Assert.Equal("X6", Text("Multiplier"));
        }

        [Fact]
        public void TheHeroRunsJumpsSlidesShootsAndScoresForDistance()
        {
            var host = ToLevel();
            var raised = Objectives();
            host.Frames(25);
            Assert.True(Hero.velocity.x > 0);
            float x = Manager.Player.transform.position.x;
            // The score tracks distance at one point per half unit and may lag by one point. For
            // example, at x = 3.2 the accepted range is (int)6.4 - 1 = 5 up to 6.
            Assert.InRange(Manager.GetScore(), (int)(x / 0.5f) - 1, (int)(x / 0.5f));

            // Two LeftControl presses are sent, and the slide objective must be among those
            // raised.
            host.Key(KeyCode.LeftControl);
            host.Key(KeyCode.LeftControl);
            Assert.Contains(QuestType.SLIDE, raised);
            host.Frames(25);
            host.Key(KeyCode.LeftShift);
            host.Frames(1);
            // A shot counts only if its Sender is the player's own object.
            Assert.Contains(Object.FindObjectsOfType<Assets.Scripts.CharacterScripts.ShotScript>(), s => s.Sender == Manager.Player.gameObject);

            host.Key(KeyCode.Space);
            host.Frames(1);
            Assert.True(Hero.velocity.y > 0);
            host.Frames(10);
            // Pressing LeftControl while still in the air, 10 frames after the jump, raises
            // POWERED_TO_GROUND.
            host.Key(KeyCode.LeftControl);
            host.Frames(1);
            Assert.Contains(QuestType.POWERED_TO_GROUND, raised);
        }

        [Fact]
        public void ASwipeDownSlidesAndASwipeUpJumps()
        {
            var host = ToLevel();
            var raised = Objectives();
            host.Frames(25);

            host.Swipe(Vector2.down);
            Assert.Contains(QuestType.SLIDE, raised);
            host.Frames(25);
            // This touch sequence holds a swipe down. The first two touches stay at the screen
            // centre and the rest sit 20% of the screen height lower, so the finger ends up
            // Stationary below where it started.
            var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var down = start + Vector2.down * Screen.height * 0.2f;
            var held = new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved }.Concat(Enumerable.Repeat(TouchPhase.Stationary, 10)).ToList();
            for (int i = 0; i < held.Count; i++)
            {
                // Each touch lasts only one frame, because the list is cleared after that frame
                // runs.
                Input.Touches.Add(new Touch { phase = held[i], position = i < 2 ? start : down });
                host.Frames(1);
                Input.Touches.Clear();
            }
            // While the finger stays down, the crouch stays on.
            Assert.True(Hero.GetComponent<Animator>().GetBool("Crouch"));
            host.Frames(25);
            host.Swipe(Vector2.up);

            Assert.Contains(QuestType.JUMP, raised);
            Assert.True(Hero.velocity.y > 0);
        }

        [Fact]
        public void OneDoubleJumpUntilGroundedAgainOnAnyGround()
        {
            var host = ToLevel();
            var raised = Objectives();
            host.Frames(5);
            host.Key(KeyCode.Space);
            host.Frames(10);
            host.Key(KeyCode.Space);
            host.Frames(1);
            host.Key(KeyCode.Space);
            host.Frames(1);
            // Three Space presses in the air produce two JUMP objectives and one DOUBLE_JUMP
            // objective, so the third press is refused.
            Assert.Equal(2, raised.Count(q => q == QuestType.JUMP));
            Assert.Equal(1, raised.Count(q => q == QuestType.DOUBLE_JUMP));

            // The crate's tag is not the ground one. This checks that any collider just below
            // GroundCheck restores jumping.
            var crate = new GameObject("Crate") { tag = "NoneGroundEnv" };
            crate.AddComponent<BoxCollider2D>();
            crate.transform.position = Manager.Player.transform.Find("GroundCheck").position + new Vector3(1, -0.6f, 0);
            // Zeroing the vertical speed stops the rise, so the hero can come down onto the crate
            // placed 0.6 below GroundCheck.
            Hero.velocity = new Vector2(Hero.velocity.x, 0);
            host.Frames(2);
            host.Key(KeyCode.Space);
            host.Frames(1);
            Assert.Equal(3, raised.Count(q => q == QuestType.JUMP));
        }

        [Fact]
        public void SpeedGrowsOnePercentASecond()
        {
            var host = ToLevel();
            host.Frames(2);
            float before = UnityStandardAssets._2D.Platformer2DUserControl.GetSpeedModifier();
            // The assertion treats 153 frames as three seconds, so one percent a second adds 0.03,
            // compared to 3 decimal places.
            host.Frames(153);
            Assert.Equal(before + 0.03f, UnityStandardAssets._2D.Platformer2DUserControl.GetSpeedModifier(), 3);
        }
    }
}
