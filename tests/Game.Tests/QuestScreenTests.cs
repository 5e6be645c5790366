/*
 * Drives the quest screen from the main menu with a seeded number of skip tokens, then checks the
 * result through dialog titles, label texts and PlayerPrefs. ToQuests stores the token count in
 * the launch lambda, opens the Quests screen and lets three frames pass, so each test starts on
 * the same screen. The tests check both spending tokens and being refused without them.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class QuestScreenTests
    {
        private static Example.Host ToQuests(int tokens)
        {
            // The token count is stored under ShopItemSkipQuest. Three tokens are enough to skip
            // all three quests once each.
            var host = ToMenu(() => PlayerPrefs.SetInt("ShopItemSkipQuest", tokens));
            host.Click("Quests");
            host.Frames(3);
            return host;
        }

        [Fact]
        public void SkippingQuestsWithTokensCompletesThemAndPaysTheirRewards()
        {
            var host = ToQuests(3);
            Assert.Equal("Money, Money..", Text("Quest1Title"));

            foreach (var quest in new[] { "Quest1", "Quest2", "Quest3" })
            {
                host.Click(quest);
                Assert.Equal("Skip Quest", DialogTitle);
                host.Click("Yes");
            }

            // After the third skip the reward dialog replaces the skip prompt, and three tokens
            // minus three skips leaves nothing.
            Assert.Equal("Play Games!", DialogTitle);
            Assert.Equal(0, PlayerPrefs.GetInt("ShopItemSkipQuest"));
            Assert.Equal("Quest Completed!", Text("Quest2Title"));
            Assert.Equal(400, PlayerPrefs.GetInt("RewardCoins"));
            Assert.Equal(2, PlayerPrefs.GetInt("RewardMultiplier"));
            host.Click("Okay");
            // Reopening a quest that was already skipped shows its completed state instead of
            // offering another skip.
            host.Click("Quest1");
            Assert.Equal("Completed", DialogTitle);
        }

        [Fact]
        public void WithoutTokensNoQuestIsSkipped()
        {
            var host = ToQuests(0);
            host.Click("Quest2");
            Assert.Equal("No Tokens", DialogTitle);
            host.Click("Okay");

            host.Click("Exit");
            host.Frames(3);
            Assert.Equal(1, Scene);
            // No token was spent, so the second active quest is still incomplete after leaving for
            // scene 1.
            Assert.False(Manager.GetActiveQuests()[1].QuestCompleted);
        }
    }
}
