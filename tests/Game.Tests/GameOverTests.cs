/*
 * Each test reaches the game-over screen, scene 3, and checks what it shows and what it writes
 * back to PlayerPrefs. The test either ends a real level through the GameManager or loads scene 3
 * straight from the menu over stored results. The screen then works through a chain of dialogs one
 * click at a time. These are the talent dialog, the extra-reward offer, the video rewards and the
 * quest reset. Each click is followed by an assertion on the next dialog title or on the settings.
 */
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.MenuScripts;
using UnityEngine;
using UnityEngine.Advertisements;

using UnityEngine.UI;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class GameOverTests
    {
        /// <summary>The game-over screen after a run that stored these results.</summary>
        private static Example.Host ToGameOver(int score, int coins, System.Action storedSettings = null)
        {
            var host = ToMenu(() =>
            {
                PlayerPrefs.SetInt("Score", score);
                PlayerPrefs.SetInt("Coins", coins);
                storedSettings?.Invoke();
            });
            // Loading scene 3 straight from the menu skips the run, so the screen reads the Score
            // and Coins set above as that run's results.
            UnityEngine.SceneManagement.SceneManager.LoadScene(3);
            return host;
        }

        [Fact]
        public void TheRunsEndBanksCoinsGainsExperienceAndOffersAnExtraReward()
        {
            var host = ToLevel(() =>
            {
                PlayerPrefs.SetInt("Multiplier", 3);
                PlayerPrefs.SetInt("XP", 900);
                PlayerPrefs.SetInt("TotalCoins", 50);
                PlayerPrefs.SetInt("RewardCoins", 100);
                PlayerPrefs.SetInt("Talents", 0);
            });
            // The 100 frames let the run build a score before the one coin is picked up, so the
            // score asserted below is not zero.
            host.Frames(100);
            host.Touch(Pooled(Assets.Scripts.Enums.ObjectPoolType.COIN), Hero);
            int score = Manager.GetScore();
            Manager.EndGame();
            host.Frames(3);

            Assert.Equal(3, Scene);
            Assert.Equal("Points: " + score, Text("Points"));
            Assert.Equal("Coins: 1", Text("Coins"));
            // The banked total is the stored 50, plus the 100 RewardCoins, plus the 1 coin from
            // this run, which gives 151; RewardCoins is then cleared to 0.
            Assert.Equal(151, PlayerPrefs.GetInt("TotalCoins"));
            Assert.Equal(0, PlayerPrefs.GetInt("RewardCoins"));
            Assert.Equal(4, PlayerPrefs.GetInt("Multiplier"));
            // The gain is a fifth of the score, and 903 comes off it as the multiplier rises from
            // 3 to 4.
            Assert.Equal(900 + score / 5 - 903, PlayerPrefs.GetInt("XP"));
            Assert.Equal(1, PlayerPrefs.GetInt("Talents"));
            Assert.Equal("Highscore!", Text("Highscore"));
            // The talent dialog comes first because Talents went from 0 to 1; the extra-reward
            // offer only appears after it is dismissed.
            Assert.Equal("Talent Gained!", DialogTitle);

            host.Click("Okay!");
            Assert.Equal("Extra Reward!", DialogTitle);
            host.Click("Yes");
            Assert.Null(DialogTitle);

            host.Click("Okay");
            // The first AudioSource on the AudioManager switches to the TryAgain clip before scene
            // 1 loads.
            Assert.Equal("TryAgain", AudioManager.Instance.GetComponents<AudioSource>()[0].clip.name);
            host.Frames(3);
            Assert.Equal(1, Scene);
        }

        [Fact]
        public void ASmallGainMovesTheExperienceBarAndRollsOverWithTheMultiplier()
        {
            var host = ToGameOver(240, 0, () => PlayerPrefs.SetInt("XP", 250));
            // No Multiplier is stored here, so the label starts at one and only reads 2 X after
            // the bar has filled over the next frames.
            Assert.Equal("1 X ", Text("Multiplier"));
            host.Frames(5);
            Assert.InRange(Find("ExperienceBar").GetComponent<Image>().fillAmount, 0.84f, 0.99f);
            host.Frames(50);
            Assert.Equal("2 X ", Text("Multiplier"));
        }

        [Theory]
        [InlineData("BigXPBooster", 96, 3)]
        [InlineData("SmallXPBooster", 531, 2)]
        public void ExperienceBoostersMultiplyTheGain(string booster, int experience, int multiplier)
        {
            // The same score of 1000 with different boosters gives a different experience gain and
            // a different resulting multiplier.
            ToGameOver(1000, 0, () => PlayerPrefs.SetInt(booster, 1));

            Assert.Equal(experience, PlayerPrefs.GetInt("XP"));
            Assert.Equal(multiplier, PlayerPrefs.GetInt("Multiplier"));
        }

        [Fact]
        public void AWatchedVideoOffersTwoRewardsOfDifferentTypes()
        {
            var host = ToGameOver(1000, 40);
            Advertisement.SetReadyForTest(true, ShowResult.Finished);
            int coins = PlayerPrefs.GetInt("TotalCoins");
            // Seeding the random state fixes which two reward types the video offers, so the
            // description lines below are always the same.
            Random.InitState(1);

            host.Click("Yes");

            Assert.Equal("Reward!", DialogTitle);
            var offer = ModalManager.Instance.Description.text.Split('\n');
            Assert.Equal("Reward #1: Double your coins from this run", offer[1]);
            Assert.Equal("Reward #2: You gain 6 multiplier in your next run", offer[3]);
            host.Click("Reward #1");
            Assert.Equal("Coins Awarded!", DialogTitle);
            // Doubling adds this run's 40 coins once more to the total that was already banked.
            Assert.Equal(coins + 40, PlayerPrefs.GetInt("TotalCoins"));
        }

        [Fact]
        public void AFailedVideoGrantsNothing()
        {
            var host = ToGameOver(1000, 40);
            Advertisement.SetReadyForTest(true, ShowResult.Failed);
            host.Click("Yes");
            Assert.Equal("Error", DialogTitle);
        }

        [Fact]
        public void AllQuestsDoneBringsANewSet()
        {
            var host = ToGameOver(0, 0, () =>
            {
                // With all three quests complete, the screen swaps in a new set: it sets NewQuests
                // and clears the completion flags.
                for (int i = 0; i < 3; i++) PlayerPrefs.SetInt("Quest" + i + "Complete", 1);
            });
            Assert.Equal("New Quests!", DialogTitle);
            Assert.Equal(1, PlayerPrefs.GetInt("NewQuests"));
            Assert.Equal(0, PlayerPrefs.GetInt("Quest0Complete"));
            // A score of 0 shows no highscore text.
            Assert.Equal(string.Empty, Text("Highscore"));

            host.Click("To Quest Panel");
            host.Frames(3);
            Assert.Equal(7, Scene);
        }
    }
}
