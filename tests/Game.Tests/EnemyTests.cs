/*
 * Checks enemies, hazards and breakable terrain in placed level sections. Collisions are made
 * through the host's Touch with a chosen pair, and outcomes are read from active state,
 * Rigidbody2D velocity, animator state, score and quest events. PlayerBullet takes a pooled
 * bullet, marks it as not aimed at the player and makes its collider solid. Shot waits 50 frames,
 * presses LeftShift and returns the hero's own shot. Deactivating and reactivating a section
 * imitates its reuse, and several cases expect that to reset enemies, boxes and worms.
 */
using System.Linq;
using Assets;
using Assets.Scripts.CharacterScripts;
using Assets.Scripts.EnemyScripts;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.LevelScripts;
using Assets.Scripts.Model;
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class EnemyTests
    {
        private static GameObject PlayerBullet()
        {
            var bullet = Pooled(ObjectPoolType.BULLET);
            bullet.GetComponent<ShotScript>().TargetPlayer = false;
            bullet.GetComponent<BoxCollider2D>().isTrigger = false;
            return bullet;
        }

        /// <summary>The hero's shot, fired with the shoot key once the cooldown has passed.</summary>
        private static GameObject Shot(Example.Host host)
        {
            host.Frames(50);
            host.Key(KeyCode.LeftShift);
            // Single fails unless exactly one ShotScript in the scene has the hero as its Sender.
            return Object.FindObjectsOfType<ShotScript>().Single(s => s.Sender == Hero).gameObject;
        }

        [Fact]
        public void TheHerosShotKillsAnEnemyForPointsAndHitmanCoinsAndAnEnemysShotDoesNot()
        {
            // The HITMAN double-coin talent is stored before launch. With the double coin picked
            // up, a kill is expected to leave four coins within two units of the enemy.
            var host = ToLevel(() => PlayerPrefs.SetInt(TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.HITMAN), 1));
            var kills = 0;
            Broadcaster.Instance.QuestInteractionEventHandler += (s, e) => kills += e.QuestType == QuestType.ENEMY_KILLED ? 1 : 0;
            host.Frames(2);
            Manager.Player.Stop();
            host.Touch(Pooled(ObjectPoolType.DOUBLE_COIN), Hero);
            var shot = Shot(host);
            var enemy = Place("EasySection2").GetComponentInChildren<BasicEnemyScript>().gameObject;
            Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x > 0);
            int score = Manager.GetScore();
            // A bullet marked TargetPlayer counts as an enemy's shot, so touching the enemy with
            // it must leave the enemy active.
            var enemyShot = Pooled(ObjectPoolType.BULLET);
            enemyShot.GetComponent<ShotScript>().TargetPlayer = true;
            host.Touch(enemy, enemyShot);
            Assert.True(enemy.activeSelf);

            host.Touch(enemy, shot);

            Assert.False(enemy.activeSelf);
            // A kill adds 100 times the current multiplier; for example, a multiplier of 2 adds
            // 200 points.
            Assert.Equal(score + 100 * Manager.GetMultiplier(), Manager.GetScore());
            Assert.Equal(1, kills);
            Assert.Equal(4, Object.FindObjectsOfType<CoinScript>().Count(c => ((Vector2)(c.transform.position - enemy.transform.position)).magnitude < 2));
        }

        [Fact]
        public void TouchingAnEnemyCostsAHeartAndKillsIt()
        {
            var host = ToLevel();
            host.Frames(2);
            var enemy = Place("EasySection2").GetComponentInChildren<BasicEnemyScript>().gameObject;

            host.Touch(enemy, Hero);

            // Contact with the hero costs one of three hearts and also deactivates the enemy.
            Assert.Equal(2, Manager.PlayerHealth);
            Assert.False(enemy.activeSelf);
        }

        [Fact]
        public void AnEnemyTurnsAtAWallAndFacesItsWalkAgainWhenItsSectionIsReused()
        {
            var host = ToLevel();
            host.Frames(2);
            var section = Place("EasySection2");
            var enemy = section.GetComponentInChildren<BasicEnemyScript>().gameObject;
            // Touching FirstGround plays the part of a wall. One frame later the enemy walks left,
            // and its local right axis points left.
            host.Touch(enemy, Find("FirstGround"));
            host.Frames(1);
            Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x < 0);
            Assert.True(enemy.transform.TransformDirection(new Vector3(1, 0, 0)).x < 0);

            section.SetActive(false);
            section.SetActive(true);
            // Reactivating the section restores both the rightward walk and the rightward facing.
            host.Frames(1);

            Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x > 0);
            Assert.True(enemy.transform.TransformDirection(new Vector3(1, 0, 0)).x > 0);
        }

        [Fact]
        public void ShootersFireAtTheHeroWithinFifteenUnitsAndAReusedHeroShotCostsAHeart()
        {
            var host = ToLevel();
            host.Frames(2);
            Manager.Player.Stop();
            var heroShot = Shot(host);
            // The hero's shot hits ground and goes inactive. Within 60 frames the same object is
            // back in use as the shooter's shot: its Sender is the shooter and it moves left.
            // Touching the hero with it costs a heart.
            host.Touch(Find("FirstGround"), heroShot);
            Assert.False(heroShot.activeSelf);
            var shooter = Place("HardSection2").GetComponentsInChildren<BasicEnemyScript>().First(e => e.Shooter);
            // Zeroing the shooter's velocity keeps it in place while the frames pass.
            shooter.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

            host.Frames(60);

            Assert.True(heroShot.activeSelf);
            Assert.Equal(shooter.gameObject, heroShot.GetComponent<ShotScript>().Sender);
            Assert.True(heroShot.GetComponent<Rigidbody2D>().velocity.x < 0);
            host.Touch(heroShot, Hero);
            Assert.Equal(2, Manager.PlayerHealth);
        }

        [Fact]
        public void KillableTerrainBreaksFromBulletsAndTheShieldAndIsWholeWhenReused()
        {
            var host = ToLevel();
            host.Frames(2);
            var section = Place("HardSection1");
            var box = section.transform.Find("MovableBox").gameObject;
            // Two player bullets leave the box in its stable state, and the third starts the break
            // animation. After 18 more frames the box is inactive.
            host.Touch(box, PlayerBullet());
            host.Touch(box, PlayerBullet());
            Assert.Equal("KillableMovableStable", box.GetComponent<Animator>().CurrentState);
            host.Touch(box, PlayerBullet());
            Assert.Equal("KillableMovableAnim", box.GetComponent<Animator>().CurrentState);
            host.Frames(18);
            Assert.False(box.activeSelf);

            section.SetActive(false);
            section.SetActive(true);
            // The box is switched back on by hand after its section, and it then shows its stable
            // state again.
            box.SetActive(true);
            Assert.Equal("KillableMovableStable", box.GetComponent<Animator>().CurrentState);

            // The Invinsible power-up (value 15) switches on InvinsibleBubbleOnBoy on the hero,
            // and that bubble's touch starts a crate's Box1Destroy animation.
            Manager.SetPlayerPowerUp(PowerUp.Invinsible, 15);
            host.Frames(1);
            var crate = Place("EasySection2").transform.Find("Box").gameObject;
            host.Touch(crate, Find("InvinsibleBubbleOnBoy"));
            Assert.Equal("Box1Destroy", crate.GetComponent<Animator>().CurrentState);
        }

        [Fact]
        public void VolcanoesShootTheirWayAndStopAndStart()
        {
            var host = ToLevel();
            host.Frames(20);
            var volcano = Place("MediumSection1").GetComponentInChildren<VolcanoScript>();
            // Fifteen frames after placement the volcano has fired exactly one shot, which moves
            // left.
            host.Frames(15);
            var shot = Object.FindObjectsOfType<ShotScript>().Single(s => s.Sender == volcano.gameObject);
            Assert.True(shot.GetComponent<Rigidbody2D>().velocity.x < 0);

            volcano.Stop();
            // While stopped, no new shot appears over 100 frames. Fifty-one frames after
            // StartAgain, a second shot exists.
            host.Frames(100);
            Assert.Single(Object.FindObjectsOfType<ShotScript>(), s => s.Sender == volcano.gameObject);
            volcano.StartAgain();
            host.Frames(51);
            Assert.Equal(2, Object.FindObjectsOfType<ShotScript>().Count(s => s.Sender == volcano.gameObject));

            volcano.Stop();
            volcano.StartAgain();
            host.Frames(150);
            // An immediate Stop and StartAgain still fires steadily: 150 frames take the count
            // from 2 to 5, which is three shots, one per 50 frames.
            Assert.Equal(5, Object.FindObjectsOfType<ShotScript>().Count(s => s.Sender == volcano.gameObject));
        }

        [Fact]
        public void APulsingHazardReachesAsFarAsItsSpriteShows()
        {
            var host = ToLevel();
            host.Frames(2);
            var pulse = Place("MediumSection2").transform.Find("PulsingHazard");
            host.Frames(1);
            // One frame after placement, the collider radius equals half the sprite's width to
            // three decimal places.
            Assert.Equal(pulse.GetComponent<SpriteRenderer>().sprite.bounds.size.x / 2, pulse.GetComponent<CircleCollider2D>().radius, 3);
        }

        [Fact]
        public void MovingBlocksTurnAtTheirLimitsAndOnTouchOnesStartWhenTouched()
        {
            var host = ToLevel();
            host.Frames(2);
            var section = Place("MediumSection1");
            var block = section.transform.Find("MovingBlock").GetComponent<Rigidbody2D>();
            // The moving block starts upward at 1 and, after 110 frames, has turned to -1 at its
            // limit.
            Assert.Equal(1, block.velocity.y);
            host.Frames(110);
            Assert.Equal(-1, block.velocity.y);

            var touch = section.transform.Find("TouchBlock").gameObject;
            host.Frames(1);
            // The touch block stays still until the hero touches it, and one frame later it moves
            // up at 1.
            Assert.Equal(0, touch.GetComponent<Rigidbody2D>().velocity.x);
            host.Touch(touch, Hero);
            host.Frames(1);
            Assert.Equal(1, touch.GetComponent<Rigidbody2D>().velocity.y);
        }

        [Fact]
        public void TheBlackHoleDisablesWhatEntersAndPullsEnemies()
        {
            var host = ToLevel();
            host.Frames(2);
            // The black hole, a child object of the hero, is switched on by hand. Within one frame
            // it pulls the placed enemy left faster than 10 units per second.
            var hole = Hero.transform.Find("BlackHole").gameObject;
            hole.SetActive(true);
            var enemy = Place("EasySection2", 5).GetComponentInChildren<BasicEnemyScript>().gameObject;
            host.Frames(1);
            Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x < -10);

            var bullet = Pooled(ObjectPoolType.BULLET);
            host.Touch(bullet, hole);
            var coin = Pooled(ObjectPoolType.COIN);
            host.Touch(coin, hole);
            host.Touch(enemy, hole);

            // Bullets and enemies that enter the hole are deactivated, while coins stay active.
            Assert.False(bullet.activeSelf);
            Assert.True(coin.activeSelf);
            Assert.False(enemy.activeSelf);
        }

        [Fact]
        public void TheNukeShowsForAFifthOfASecond()
        {
            var host = ToLevel();
            host.Frames(2);
            Manager.Player.StartNuke();
            Assert.NotNull(Find("Nuke"));
            // At the fixed 0.02 s a frame, 11 frames are 0.22 s, just past the fifth of a second
            // during which Nuke can still be found.
            host.Frames(11);
            Assert.Null(Find("Nuke"));
        }

        [Fact]
        public void WormsWanderAndStartAgainAtTheirSpotWhenTheirSectionIsReused()
        {
            // Random.InitState(1) seeds Unity's random generator before launch, so the worm's
            // wandering repeats from run to run.
            var host = ToLevel(() => Random.InitState(1));
            host.Frames(2);
            var section = Place("HardSection1");
            var worm = section.transform.Find("Worm");
            var spot = worm.localPosition;
            host.Frames(60);
            Assert.NotEqual(spot, worm.localPosition);
            // The worm moves at speed 2, and reactivating its section puts it back at its starting
            // local position.
            Assert.Equal(2, worm.GetComponent<Rigidbody2D>().velocity.magnitude, 3);

            section.SetActive(false);
            section.SetActive(true);

            Assert.Equal(spot, worm.localPosition);
        }
    }
}
