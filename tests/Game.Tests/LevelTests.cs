/*
 * Each test starts a normal level and drives the spawner by hand. It touches a section's
 * GroundSpawnPoint against the spawner object, which places the next pooled section, and reads the
 * result from the spawner's _lastSpawn. Frame counts between touches respect the spawn cooldown
 * and the 30-second difficulty switch. The last tests cover talent coin drops and the tilt
 * mechanic.
 */
using System.Linq;
using Assets;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.LevelScripts;
using Assets.Scripts.Model;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// The spawner is looked up fresh on each access, because every test launches a new engine
        /// and scene.
        /// </summary>
        private static SpawnScript Spawner { get { return Object.FindObjectOfType<SpawnScript>(); } }

        /// <summary>The newest section's end (the start ground's at first) reaches the spawner.</summary>
        private static GameObject SpawnNext(Host host)
        {
            // The wait of 21 frames clears the spawn cooldown; the 15-frame case below stays
            // inside it.
            host.Frames(21);
            // Before any spawn, _lastSpawn is null, so the start ground's spawn point triggers the
            // first section.
            var last = Spawner._lastSpawn ?? Find("FirstGround");
            host.Touch(last.transform.Find("GroundSpawnPoint").gameObject, Spawner.gameObject);
            return Spawner._lastSpawn;
        }

        [Fact]
        public void EachSpawnPointPlacesOneNextSectionAtTheSpawner()
        {
            var host = ToLevel();
            var section = SpawnNext(host);

            Assert.True(section.activeInHierarchy);
            Assert.StartsWith("Easy", section.name);
            Assert.Equal(Spawner.transform.position.x, section.transform.position.x, 3);

            host.Frames(21);
            // Touching the start ground's spawn point a second time places nothing new, so each
            // spawn point fires only once.
            host.Touch(Find("FirstGround").transform.Find("GroundSpawnPoint").gameObject, Spawner.gameObject);
            Assert.Same(section, Spawner._lastSpawn);
        }

        [Fact]
        public void APooledSectionPlacedAgainSpawnsTheNextOneAgain()
        {
            var host = ToLevel();
            var section = SpawnNext(host);
            var next = SpawnNext(host);
            // Turning the pooled section off and on again, as reuse from the pool does, re-arms
            // its spawn point, so it places a different next section.
            section.SetActive(false);
            section.SetActive(true);

            host.Frames(21);
            host.Touch(section.transform.Find("GroundSpawnPoint").gameObject, Spawner.gameObject);

            Assert.NotSame(next, Spawner._lastSpawn);
        }

        [Fact]
        public void NoSecondSpawnWithinFourTenthsOfASecond()
        {
            var host = ToLevel();
            var section = SpawnNext(host);

            host.Frames(15);
            host.Touch(section.transform.Find("GroundSpawnPoint").gameObject, Spawner.gameObject);

            Assert.Same(section, Spawner._lastSpawn);
        }

        [Fact]
        public void DifficultyTurnsMediumAfterThirtySeconds()
        {
            var host = ToLevel();
            // Still easy after 1490 frames and medium after 1510, so the 30-second switch falls
            // between them; later spawns may then be either tier.
            host.Frames(1490);
            Assert.Equal(Difficulty.EASY, Manager.CurrentDifficulty);
            host.Frames(20);
            Assert.Equal(Difficulty.MEDIUM, Manager.CurrentDifficulty);
            Assert.Contains(new[] { "Easy", "Medium" }, SpawnNext(host).name.StartsWith);
        }

        [Fact]
        public void TheExtraCoinsTalentDropsCoinsAtTheSpawnerEveryTwoSeconds()
        {
            var host = ToLevel(() => PlayerPrefs.SetInt(Assets.Scripts.GlobalScripts.TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.EXTRA_COINS), 1));
            host.Frames(101);
            host.Touch(Pooled(ObjectPoolType.DOUBLE_COIN), Hero);

            host.Frames(1);
            var coins = Object.FindObjectsOfType<CoinScript>().Where(c => System.Math.Abs(c.transform.position.x - Spawner.transform.position.x) < 0.2f).ToList();
            // Three coins appear at the spawner's x within 0.2 units one frame after the
            // double-coin pickup, and no more appear over the next 50 frames.
            Assert.Equal(3, coins.Count);
            host.Frames(50);
            Assert.Equal(3, Object.FindObjectsOfType<CoinScript>().Length);
        }

        [Fact]
        public void ATiltTriggerReadiesItsSectionForTheTilt()
        {
            var host = ToLevel();
            host.Frames(2);
            // The placed section is 2 units ahead of the hero, so the trigger can be touched
            // before the section scrolls past.
            var section = Place("EasySection1");

            host.Touch(section.transform.Find("TiltTrigger").gameObject, Hero);
            host.Key(KeyCode.Tab);
            host.Frames(1);

            Assert.NotEqual(0, section.transform.rotation.eulerAngles.z, 1);
        }

        [Fact]
        public void ATiltTurnsTheRegisteredSectionsInTwentyStepsThenRestartsTheirHazards()
        {
            // The seed makes the section sequence repeatable, so one of the first 12 spawned
            // sections is a tilted one.
            var host = ToLevel(() => Random.InitState(3));
            var raised = 0;
            Broadcaster.Instance.QuestInteractionEventHandler += (sender, e) => raised += e.QuestType == QuestType.TILTED ? 1 : 0;
            GameObject turn = null;
            for (int i = 0; i < 12 && turn == null; i++)
            {
                var section = SpawnNext(host);
                if (section.GetComponent<EnvironmentScript>().Tilted) turn = section;
            }
            float angle = turn.transform.rotation.eulerAngles.z;
            // Which hint is lit depends on whether a downward tilt is possible.
            var hint = Manager.GetAccelerationDownPossible() ? "TiltHint" : "TiltUpHint";
            Assert.Equal(1, Find(hint).GetComponent<SpriteRenderer>().color.a);

            var enemy = turn.GetComponentInChildren<Assets.Scripts.EnemyScripts.BasicEnemyScript>().GetComponent<Rigidbody2D>();
            // The section's enemy has no gravity until the tilt finishes.
            Assert.Equal(0, enemy.gravityScale);

            host.Key(KeyCode.Tab);
            // The turn takes 20 frames, so after 19 the section is still flagged as tilted.
            host.Frames(19);
            Assert.True(turn.GetComponent<EnvironmentScript>().Tilted);
            host.Frames(1);

            Assert.False(turn.GetComponent<EnvironmentScript>().Tilted);
            // Adding 1, wrapping into 0 to 360 and subtracting 1 maps angles just below 360 to
            // small negatives: 359.6 becomes 0.6, then -0.4. This lets either side of zero match 0
            // within 1.
            Assert.Equal(0, Mathf.Repeat(turn.transform.rotation.eulerAngles.z + 1, 360) - 1, 1);
            Assert.NotEqual(0, angle, 1);
            Assert.Equal(1, raised);
            // When the tilt completes, it raises exactly one TILTED quest event and gives the
            // enemy a gravity scale of 3.
            Assert.Equal(3, enemy.gravityScale);
        }
    }
}
