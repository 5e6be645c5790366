/*
 * Tests quest progress without touching any controls. Raise calls the broadcaster's
 * QuestObjectiveTriggered the given number of times, and the tests then read the active quests
 * from Manager and the reward keys from PlayerPrefs. Between them the tests cover completion and
 * payout, the reset of counts between runs, two quests finishing in one run, and a newly drawn
 * mission set being restored after a relaunch.
 */
using System.Linq;
using Assets.Scripts.EnemyScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.Model;
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class QuestTests
    {
        private static void Raise(QuestType type, int times)
        {
            for (int i = 0; i < times; i++) Broadcaster.Instance.QuestObjectiveTriggered(type);
        }

        [Fact]
        public void ObjectivesCountedThroughTheBroadcasterCompleteAnActiveQuestAndPayItsReward()
        {
            var host = ToLevel();
            // In the default set, element 1 is the jump quest, so raising exactly its Amount of
            // objectives completes it.
            var jumpQuest = Manager.GetActiveQuests()[1];
            Assert.Equal(QuestType.JUMP, jumpQuest.QuestType);

            Raise(QuestType.JUMP, jumpQuest.Amount);

            Assert.True(jumpQuest.QuestCompleted);
            Assert.Equal(1, PlayerPrefs.GetInt("Quest1Complete"));
            Assert.Equal(jumpQuest.AwardAmount, PlayerPrefs.GetInt("RewardCoins"));
            // The completion text is expected 10 units to the right of the camera, compared to 3
            // decimal places.
            Assert.Equal(Find("Main Camera").transform.position.x + 10, Find("AmazingText").transform.position.x, 3);
        }

        [Fact]
        public void OnlyActiveQuestsCountAndCountsResetWhenTheRunEnds()
        {
            var host = ToLevel();
            // SLIDE objectives are raised to show that a type with no active quest pays nothing.
            Raise(QuestType.SLIDE, 15);
            // Fourteen jumps stop one short of the 15 that finish the jump quest in
            // TwoCoinQuestsInOneRunPayBoth. If the count survived EndGame and SetupNewGame, the
            // single jump below would complete the quest.
            Raise(QuestType.JUMP, 14);
            Manager.EndGame();
            host.Frames(3);
            Manager.SetupNewGame();

            Raise(QuestType.JUMP, 1);

            Assert.Equal(0, PlayerPrefs.GetInt("RewardCoins"));
            Assert.False(Manager.GetActiveQuests()[1].QuestCompleted);
        }

        [Fact]
        public void TwoCoinQuestsInOneRunPayBoth()
        {
            ToLevel();
            Raise(QuestType.COIN_COLLECTED, 200);
            Raise(QuestType.JUMP, 15);

            // Two hundred collected coins and 15 jumps finish two quests, and their payouts must
            // add up to 400.
            Assert.Equal(400, PlayerPrefs.GetInt("RewardCoins"));
        }

        [Fact]
        public void ANewMissionSetHasThreeDifferentQuestsStoredForTheNextLaunch()
        {
            ToMenu(() => PlayerPrefs.SetInt("Quest0Complete", 1));
            // A fixed seed makes the random quest draw repeatable.
            UnityEngine.Random.InitState(7);

            Manager.CreateNewMissionSet();
            var titles = Manager.GetActiveQuests().Select(q => q.Title).ToList();

            Assert.Equal(3, Manager.GetActiveQuests().Distinct().Count());
            // Drawing a new set clears the completion flag that was seeded above.
            Assert.Equal(0, PlayerPrefs.GetInt("Quest0Complete"));
            var stored = Enumerable.Range(1, 3).Select(n => PlayerPrefs.GetInt("ActiveMission" + n)).ToList();
            // Relaunching with the stored ActiveMission values must rebuild the same quests in the
            // same order.
            ToMenu(() =>
            {
                for (int n = 1; n <= 3; n++) PlayerPrefs.SetInt("ActiveMission" + n, stored[n - 1]);
            });
            Assert.Equal(titles, Manager.GetActiveQuests().Select(q => q.Title));
        }
    }
}
