/*
 * Tracks progress on one quest and pays its reward. Each quest subscribes to the broadcaster and
 * counts events of its own quest type. Once the count reaches the target, MissionComplete stores
 * the reward in PlayerPrefs and announces the completion through the broadcaster.
 */
using System;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.MenuScripts;
using UnityEngine;

namespace Assets.Scripts.Model
{
    [Serializable]
    public class Quest
    {
        public QuestType QuestType { get; set; }
        public int Amount { get; set; }
        public RewardTypes AwardType { get; set; }
        public int AwardAmount { get; set; }
        /// <summary>
        /// Active and IsActive are separate. The constructor sets only Active, while progress
        /// counts only while IsActive is true, and IsActive starts false.
        /// </summary>
        public bool Active { get; set; }
        public bool QuestCompleted { get; set; }
        public bool IsActive { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Reward { get; set; }

        private int _currentAmount;

        public Quest(QuestType type, int amount, RewardTypes awardType, int awardAmount, string title, string description, string reward)
        {
            QuestType = type;
            Amount = amount;
            AwardType = awardType;
            AwardAmount = awardAmount;
            Active = true;
            Title = title;
            // Fills the [AMOUNT] placeholder. Example: "Jump [AMOUNT] times" with amount 5 becomes
            // "Jump 5 times".
            Description = description.Replace("[AMOUNT]", Amount.ToString());
            Reward = reward.Replace("[AMOUNT]", AwardAmount.ToString());
            Broadcaster.Instance.QuestInteractionEventHandler += QuestInteractionEventHandler;
        }

        private void QuestInteractionEventHandler(object sender, QuestInteractionEvent interactionEvent)
        {
            if (!IsActive)
            {
                return;
            }
            if (interactionEvent.QuestType == QuestType)
            {
                _currentAmount++;
                // The QuestCompleted check pays the reward once. Later matching events still raise
                // the count.
                if (_currentAmount >= Amount && !QuestCompleted)
                {
                    MissionComplete();
                }
            }
        }

        public void MissionComplete()
        {
            QuestCompleted = true;
            if (AwardType == RewardTypes.COINS)
            {
                // Coins add up until game-over banks and clears this key.
                PlayerPrefs.SetInt("RewardCoins", PlayerPrefs.GetInt("RewardCoins", 0) + AwardAmount);
            }else if (AwardType == RewardTypes.MULTIPLIER)
            {
                // Multiplier rewards add up under their own key. Any award type other than coins
                // or multiplier goes straight into the permanent Multiplier value.
                int multiplier = PlayerPrefs.GetInt("RewardMultiplier", 0);
                PlayerPrefs.SetInt("RewardMultiplier", multiplier + AwardAmount);
            }
            else
            {
             int multiplier = PlayerPrefs.GetInt("Multiplier", 0);
             PlayerPrefs.SetInt("Multiplier", multiplier + AwardAmount);
            }

            Broadcaster.Instance.MissionCompleted(this);
        }


        /// <summary>
        /// Clears only the progress count. QuestCompleted stays as it was.
        /// </summary>
        public void Reset()
        {
            _currentAmount = 0;
        }
    }
}
