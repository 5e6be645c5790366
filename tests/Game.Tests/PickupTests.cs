/*
 * Each test starts a level and touches pooled pickups or hazards against the hero or its shield
 * bubble. It then asserts the effects on coins, score, stars, power-up timers, HUD icons and
 * talent behaviour. Talents are switched on through their mapped PlayerPrefs keys before launch,
 * and power-ups are either picked up or set directly on the GameManager.
 */
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class PickupTests
    {
        [Fact]
        public void CoinsChestsAndStarsPay()
        {
            var host = ToLevel(() => PlayerPrefs.SetInt("Multiplier", 2));
            host.Frames(2);
            int score = Manager.GetScore();
            host.Touch(Pooled(ObjectPoolType.COIN), Hero);
            Assert.Equal(1, Manager.Coins);
            // With a multiplier of 2, one coin adds 1 coin and 2 points.
            Assert.Equal(score + 2, Manager.GetScore());

            Manager.SetPlayerPowerUp(PowerUp.DoubleCoins, 30);
            host.Touch(Pooled(ObjectPoolType.COIN), Hero);
            // Double coins makes the next coin worth 2, so the count goes from 1 to 3.
            Assert.Equal(3, Manager.Coins);

            host.Touch(Pooled(ObjectPoolType.CHEST), Hero);
            host.Frames(300);
            // Over 300 frames the chest pays between 20 and 49 coins, doubled, so the total lands
            // between 43 and 101.
            Assert.InRange(Manager.Coins, 3 + 2 * 20, 3 + 2 * 49);

            // The player is stopped so the score does not grow on its own while the star bonus is
            // measured.
            Manager.Player.Stop();
            score = Manager.GetScore();
            for (int i = 0; i < 3; i++) Manager.StarCollected();
            Assert.Equal(3, Manager.GetStars());
            host.Frames(76);
            Assert.Equal(0, Manager.GetStars());
            // Three stars pay out after 76 frames: the score grows by a quarter, for example 400
            // becomes 500, the star count resets to 0 and the star chance returns to its start
            // value.
            Assert.Equal((int)(score * 1.25f), Manager.GetScore());
            Assert.Equal(StarSpawnerScript.StartChance, StarSpawnerScript.Chance);
        }

        [Fact]
        public void AnActiveMagnetPullsNearbyCoins()
        {
            var host = ToLevel();
            host.Frames(2);
            Manager.SetPlayerPowerUp(PowerUp.Magnet, 30);
            var near = Pooled(ObjectPoolType.COIN);
            near.transform.position = Hero.transform.position + new Vector3(4, 0, 0);
            var far = Pooled(ObjectPoolType.COIN);
            // The coin 4 units to the side is pulled toward the hero, so its x velocity is
            // negative. The coin 7 units above stays still, outside the pull.
            far.transform.position = Hero.transform.position + new Vector3(0, 7, 0);

            host.Frames(1);

            Assert.True(near.GetComponent<Rigidbody2D>().velocity.x < 0);
            Assert.Equal(Vector2.zero, far.GetComponent<Rigidbody2D>().velocity);
        }

        [Fact]
        public void PowerUpsLastTheirTimeWithTheirTalentsAndShowOnTheHud()
        {
            var host = ToLevel(() =>
            {
                PlayerPrefs.SetInt(TalentMapper.MagnetTalentMapper(MagnetTalent.PLUS_FIVE), 1);
                PlayerPrefs.SetInt(TalentMapper.MagnetTalentMapper(MagnetTalent.FIRE_RAIN), 1);
            });
            var raised = 0;
            Broadcaster.Instance.QuestInteractionEventHandler += (s, e) => raised += e.QuestType == QuestType.MAGNET_COLLECTED ? 1 : 0;
            host.Frames(2);

            host.Touch(Pooled(ObjectPoolType.MAGNET), Hero);
            host.Touch(Pooled(ObjectPoolType.INVINSIBLE), Hero);
            host.Frames(2);

            // The magnet pickup raises one MAGNET_COLLECTED quest event; the invincible pickup
            // raises none of that type.
            Assert.Equal(1, raised);
            Assert.Contains(MagnetTalent.FIRE_RAIN, Manager.GetActiveMagnetTalents());
            Assert.Equal("Magnet", Find("PowerUp1").GetComponent<Image>().sprite.name);
            // The HUD lists power-ups in pickup order, so the magnet with its plus-five talent
            // shows 34 and the invincible shows 14.
            Assert.Equal("34", Find("PowerUp1").GetComponentInChildren<Text>().text);
            Assert.Equal("14", Find("PowerUp2").GetComponentInChildren<Text>().text);
            Assert.Equal(0.5f, Find("InvinsibleBubbleOnBoy").GetComponent<SpriteRenderer>().color.a);

            host.Frames(500);
            host.Click("Ability1");
            Assert.True(Find("AcidRain").activeSelf);

            // After 1800 frames in all, every power-up and magnet talent has ended and the shield
            // bubble is hidden again.
            host.Frames(1300);
            Assert.Empty(Manager.GetActivePowerUps());
            Assert.Empty(Manager.GetActiveMagnetTalents());
            Assert.Equal(0, Find("InvinsibleBubbleOnBoy").GetComponent<SpriteRenderer>().color.a);
        }

        [Fact]
        public void WithLuckyYouASecondInvinciblePickupAddsItsTimeToWhatIsLeft()
        {
            var host = ToLevel(() => PlayerPrefs.SetInt(TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.LUCKY_YOU), 1));
            host.Frames(2);
            host.Touch(Pooled(ObjectPoolType.INVINSIBLE), Hero);
            host.Frames(50);

            host.Touch(Pooled(ObjectPoolType.INVINSIBLE), Hero);
            host.Frames(1);

            // With Lucky You, the second pickup adds its time to what was left after 50 frames,
            // which gives 28.
            Assert.Equal("28", Find("PowerUp1").GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void TheShieldRemovesHostileBulletsAndEnemiesOrWithPowerOverwhelmingSendsBulletsBack()
        {
            var host = ToLevel();
            host.Frames(2);
            Manager.SetPlayerPowerUp(PowerUp.Invinsible, 15);
            host.Frames(1);
            var bullet = Pooled(ObjectPoolType.BULLET);
            bullet.GetComponent<Assets.Scripts.CharacterScripts.ShotScript>().TargetPlayer = true;
            var enemy = Place("EasySection2").GetComponentInChildren<Assets.Scripts.EnemyScripts.BasicEnemyScript>().gameObject;

            host.Touch(bullet, Find("InvinsibleBubbleOnBoy"));
            host.Touch(enemy, Find("InvinsibleBubbleOnBoy"));

            Assert.False(bullet.activeSelf);
            Assert.False(enemy.activeSelf);
            // Both the bullet and the enemy are disabled on touching the bubble, and health stays
            // at 3.
            Assert.Equal(3, Manager.PlayerHealth);

            host = ToLevel(() => PlayerPrefs.SetInt(TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.POWER_OVERWHELMING), 1));
            host.Frames(2);
            host.Touch(Pooled(ObjectPoolType.INVINSIBLE), Hero);
            host.Frames(1);
            bullet = Pooled(ObjectPoolType.BULLET);
            bullet.GetComponent<Assets.Scripts.CharacterScripts.ShotScript>().TargetPlayer = true;
            bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(-5, 0);

            host.Touch(bullet, Find("InvinsibleBubbleOnBoy"));

            Assert.True(bullet.activeSelf);
            // With Power Overwhelming, the bullet stays active and is reversed and tripled: -5
            // times -3 gives 15.
            Assert.Equal(new Vector2(15, 0), bullet.GetComponent<Rigidbody2D>().velocity);
        }
    }
}
