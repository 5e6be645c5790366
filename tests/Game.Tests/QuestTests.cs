using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.Model;
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class QuestTests
    {
        [Fact]
        public void ObjectivesCountedThroughTheBroadcasterCompleteAnActiveQuestAndPayItsReward()
        {
            var host = ToLevel();
            var jumpQuest = Manager.GetActiveQuests()[1];
            Assert.Equal(QuestType.JUMP, jumpQuest.QuestType);

            for (int i = 0; i < jumpQuest.Amount; i++) Broadcaster.Instance.QuestObjectiveTriggered(QuestType.JUMP);

            Assert.True(jumpQuest.QuestCompleted);
            Assert.Equal(1, PlayerPrefs.GetInt("Quest1Complete"));
            Assert.Equal(jumpQuest.AwardAmount, PlayerPrefs.GetInt("RewardCoins"));
            Assert.NotNull(Find("AmazingText"));
        }
    }
}
