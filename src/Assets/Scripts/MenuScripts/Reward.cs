/*
 * Describes one ad reward (its kind, how long it lasts and its size) and builds the sentence shown
 * for it in the reward choice dialog.
 */
using System;
using System.Linq;

namespace Assets.Scripts.MenuScripts
{
    public class Reward
    {
        public RewardTypes RewardType { get; set; }
        public DurationTypes DurationType { get; set; }
        public int Amount { get; set; }

        public string Text
        {
            get
            {
                return CreateString();
            }
            
        }

        private string CreateString()
        {
             string text = string.Empty;
            // LEVEL rewards are labelled "multiplier", and other kinds use their lowercase enum
            // name.
            string rewardTypeString = RewardType != RewardTypes.LEVEL ? RewardType.ToString().ToLower() : "multiplier"; 
            if (RewardType == RewardTypes.COINS)
            {
                // The coin text ignores Amount.
                return "Double your coins from this run";
            }
            // Example: MULTIPLIER, NEXT_ROUND, 4 gives "You gain 4 multiplier in your next run".
            // LEVEL, PERMANENTLY, 1 gives "You gain 1 multiplier permanently".
            text = "You gain " + Amount + " " + rewardTypeString;

            if (DurationType == DurationTypes.NEXT_ROUND)
            {
                text += " in your next run";
            }else if (DurationType == DurationTypes.NEXT_THREE_ROUNDS)
            {
                text += " in your next 3 runs";
            }else if (RewardType == RewardTypes.LEVEL)
            {
                text += " permanently";
            }

            return text;
        }
    }
}
