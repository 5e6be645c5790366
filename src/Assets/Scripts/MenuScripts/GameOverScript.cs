/*
 * Runs the game-over screen. Awake reads the finished run from PlayerPrefs, turns the score into
 * experience, banks coins, checks for a new highscore and for completed quests, and queues the
 * matching dialogs. FixedUpdate then animates the experience bar toward the gain already applied,
 * and asks once for a leaderboard refresh. On a new highscore the player may watch an ad. ShowAd
 * rolls two rewards of different types before the ad plays. When the ad finishes, GrantReward lets
 * the player pick one of them and stores its effect in PlayerPrefs.
 */
using System;
using System.Linq;
using Assets.Scripts.GlobalScripts;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Random = UnityEngine.Random;

namespace Assets.Scripts.MenuScripts
{
    public class GameOverScript : MonoBehaviour
    {
        /// <summary>
        /// The two offers rolled in CreateTwoRandomRewards. GrantReward later reads them after a
        /// finished ad, so they must be set before the ad plays.
        /// </summary>
        private Reward _reward1;
        private Reward _reward2;

        public Image ExperienceBar;
        public Text MultiplierText;

        public AudioClip NotYourBestClip;
        public float ProgressBarSpeed = 5;
        public Text Highscore;
        public Text ScoreText;
        public Text CoinText;
        public Text BoosterActiveText;

        /// <summary>
        /// These fields hold display-only state for the bar animation. The real experience is
        /// applied in Awake, and these values only drive what the bar and multiplier text show.
        /// </summary>
        private int _currentMultiplier;
        private float _currentXP;
        private int _experienceToNextMultiplier;
        private int _totalExperienceGain;
        private int _totalExperienceCounter;

        private bool _animationComplete;
        /// <summary>
        /// Set in Awake and cleared by the first FixedUpdate, so the leaderboard request is sent
        /// exactly once per screen.
        /// </summary>
        private bool _startLeaderboardUpdate;

        private void ShowAd()
        {
            // Rewards are rolled even when no ad is ready. In that case nothing is shown and they
            // go unused.
            CreateTwoRandomRewards();
            if (Advertisement.IsReady())
            {
                Advertisement.Show(string.Empty, new ShowOptions() {resultCallback = AdvertisementVideoCallback});
            }
        }

        private void CreateTwoRandomRewards()
        {
            // Random.Range with ints excludes the upper bound, so only enum values 0, 1 and 2 are
            // drawn.
            RewardTypes reward1 = (RewardTypes) Random.Range(0, 3);
            _reward1 = CreateRandomRewardOfType(reward1);
            RewardTypes reward2 = reward1;
            // Re-rolls until the second type differs from the first, so the player always chooses
            // between two different kinds of reward.
            while (reward2==reward1)
            {
                reward2 = (RewardTypes) Random.Range(0, 3);
            }
            _reward2 = CreateRandomRewardOfType(reward2);
        }

        private Reward CreateRandomRewardOfType(RewardTypes type)
        {
            if (type == RewardTypes.COINS || type == RewardTypes.LEVEL)
            {
                var reward = new Reward() {DurationType = DurationTypes.PERMANENTLY, RewardType = type};
                int amount = 0;
                if (type == RewardTypes.COINS)
                {
                    // The coin reward equals this run's coins (50 if the key is missing). Awake
                    // has already banked those coins, so granting this amount doubles the run's
                    // takings.
                    amount = PlayerPrefs.GetInt("Coins", 50);                   
                }
                if (type == RewardTypes.LEVEL)
                {
                    amount = 1;
                }
                reward.Amount = amount;
                return reward;
            }
            var reward2 = new Reward() { DurationType = DurationTypes.NEXT_ROUND, RewardType = type};
            // Gives 3 to 6 inclusive. A 6 is raised to 10 with a 15 in 100 chance, so 10 comes up
            // about 1/4 × 0.15 = 3.75% of the time.
            reward2.Amount = Random.Range(3, 7);
            if (reward2.Amount == 6)
            {
                reward2.Amount = Random.Range(0, 100) < 15 ? 10 : 6;
            }
            return reward2;
        }

        private void AdvertisementVideoCallback(ShowResult result)
        {
                // Only a finished ad grants anything. A failed or skipped ad just shows an
                // explanation dialog.
                switch (result)
                {
                    case ShowResult.Finished:
                        GrantReward();
                        break;
                    case ShowResult.Failed:
                        ModalManager.Instance.ShowDialog("Error", "Something went wrong in the advertisment view - you are not granted your reward", "Continue", () => { });
                        break;
                    case ShowResult.Skipped:
                        ModalManager.Instance.ShowDialog("Skipped", "You skipped the advertisment video - you are not granted your reward", "Continue", () => { });
                        break;
                }
        }

        private void GrantReward()
        {
            // The text of each option comes from Reward.Text, which is rebuilt when it is read.
            ModalManager.Instance.ShowDialog("Reward!", "Congratulations! You may pick between \nReward #1: " + _reward1.Text +
                "\nOR \nReward #2: " + _reward2.Text + "\nWhich one do you prefer?", "Reward #1", () => { GrantReward(_reward1); }, "Reward #2", () => { GrantReward(_reward2); });
        }


        private void GrantReward(Reward reward)
        {
            if (reward.RewardType == RewardTypes.COINS)
            {
                ModalManager.Instance.ShowDialog("Coins Awarded!", "Right on! We've put some more coins on your account!", "Okay!", () => { });
                // Adds to the banked total, which already includes this run's coins from Awake.
                int coins = PlayerPrefs.GetInt("TotalCoins", 0);
                coins += reward.Amount;
                PlayerPrefs.SetInt("TotalCoins", coins);
            }
            if (reward.RewardType == RewardTypes.LEVEL)
            {
                ModalManager.Instance.ShowDialog("Reward!", "You have received extra multiplier(s) permanently!", "Okay!", () => { });
                // Each pass asks for the experience of the multiplier stored at that moment, so
                // successive passes follow any level change the previous one made.
                for (var i = 0; i < reward.Amount; i++)
                {
                    GameManager.Instance.IncreaseExperience(GameManager.Instance.CalculateExperienceForMultiplierLevel(PlayerPrefs.GetInt("Multiplier", 0)));
                }
                MultiplierText.text = PlayerPrefs.GetInt("Multiplier", 1) + "X ";
            }

            if (reward.RewardType == RewardTypes.MULTIPLIER)
            {
                ModalManager.Instance.ShowDialog("Boosted!", "You have received a multiplier boost for your next round! Go go make a new highscore!", "Okay!", () => { });
                // Overwrites the key instead of adding to it. Awake resets it to 0 at every game
                // over, so the boost lasts one round.
                PlayerPrefs.SetInt("BoostedMultiplier", reward.Amount);
            }
        }

        void Awake()
        {
            int lastScore = PlayerPrefs.GetInt("Score");
            int lastCoins = PlayerPrefs.GetInt("Coins");
            int totalCoins = PlayerPrefs.GetInt("TotalCoins", 0);
            int rewardCoins = PlayerPrefs.GetInt("RewardCoins", 0);
            _currentMultiplier = GameManager.Instance.GetMultiplier();
            // Example: score 1000 with multiplier 3 gives 1000 / 5 = 200 experience, tripled to
            // 600 by the big booster or made 500 by the small one. Integer division drops
            // remainders.
            _totalExperienceGain = lastScore / (_currentMultiplier + 2);
            if (PlayerPrefs.GetInt("BigXPBooster", 0) != 0)
            {
                _totalExperienceGain = _totalExperienceGain*3;
            }else if (PlayerPrefs.GetInt("SmallXPBooster", 0) != 0)
            {
                _totalExperienceGain = (int) (_totalExperienceGain *(2.5));
            }
            else
            {
                // The booster label stays visible only while one of the boosters is active.
                BoosterActiveText.text = string.Empty;
            }

            // Clears any one-round boost from an ad reward now that the round it applied to is
            // over.
            PlayerPrefs.SetInt("BoostedMultiplier", 0);
            MultiplierText.text = _currentMultiplier + " X ";
            _currentXP = PlayerPrefs.GetInt("XP", 0);
            _experienceToNextMultiplier = GameManager.Instance.CalculateExperienceForMultiplierLevel(_currentMultiplier);
            // Read before IncreaseExperience so that the talent count below can compare the level
            // before and after.
            int previousMultiplier = GameManager.Instance.GetMultiplier();
            int currentHighscore = FacebookComm.Instance.GetMyHighscore();
            _startLeaderboardUpdate = true;
            GameManager.Instance.IncreaseExperience(_totalExperienceGain);
            // One talent for each multiple of 4 crossed. Example: multiplier 7 to 9 gives 9/4 −
            // 7/4 = 2 − 1 = 1.
            int newTalents = GameManager.Instance.GetMultiplier()/4 - previousMultiplier/4;
            if (newTalents > 0)
            {
                AudioManager.Instance.Play("Reward", 1.5f);
                string title = "Talent Gained!";
                string description = string.Format("You have gained {0} new talents! Visit the talent tree from the main menu to pick the talents",newTalents);
                ModalManager.Instance.QueueDialog(title, description, "Okay!", () => { });
                PlayerPrefs.SetInt("NewTalents", 1);
            }

            // Banks this run's coins plus quest coin rewards, then clears RewardCoins so those
            // rewards are not counted twice.
            PlayerPrefs.SetInt("TotalCoins", lastCoins + totalCoins + rewardCoins);
            PlayerPrefs.SetInt("RewardCoins", 0);
            // The comparison uses the highscore read before SetNewHighscore replaces it.
            if (lastScore > currentHighscore)
            {
                ModalManager.Instance.QueueDialog("Extra Reward!", "You gained a new highscore and can gain an extra reward for watching a small video. Want to take the offer?", "No", () => { }, "Yes", () => { ShowAd(); }, null, null, null, 2, 1);
                Highscore.text = "Highscore!";
                AudioManager.Instance.QueuePlay("Highscore");
                FacebookComm.Instance.SetNewHighscore(lastScore);
                currentHighscore = lastScore;
            }
            else
            {
                Highscore.text = string.Empty;
            }

            bool completeMissions = true;
            // All three quest completion flags must be nonzero. The && stops checking after the
            // first false one.
            for (int i  = 0; i < 3; i++)
            {
                completeMissions = completeMissions && PlayerPrefs.GetInt("Quest"+i+"Complete", 0) != 0;
            }
            if (completeMissions)
            {
                GameManager.Instance.CreateNewMissionSet();
                ModalManager.Instance.QueueDialog("New Quests!", "You have completed all your quests! Go to the quest panel to view your new set!", "To Quest Panel", () =>
                {
                    SceneLoaderManager.Instance.ShowLoadingScene(7);
                }, "Continue", () => { });
                // Flag for the start screen, which shows its new-quest marker while this is
                // nonzero.
                PlayerPrefs.SetInt("NewQuests", 1);
            }
            
            CoinText.text = "Coins: " + lastCoins.ToString();



           ScoreText.text = "Points: " + lastScore.ToString();
        }

        
        void FixedUpdate()
        {
            // Keeps adding until the counter reaches the gain. The last step can overshoot by less
            // than one step.
            if (_totalExperienceGain > _totalExperienceCounter)
            {      
                // Rounded up, so any gain moves the bar.
                int toAdd = Mathf.CeilToInt((_totalExperienceGain/10f)*Time.deltaTime * ProgressBarSpeed);  
                _totalExperienceCounter += toAdd;
                _currentXP += toAdd;
                // Example: gain 200, deltaTime 0.02 and speed 5 add ceil(20 × 0.02 × 5) = 2 per
                // step, so the bar takes about 100 steps.
                float fillPercentage = _currentXP/_experienceToNextMultiplier;
                UpdateExperieceBar(fillPercentage);

            }
            if (_startLeaderboardUpdate)
            {
                _startLeaderboardUpdate = false;
                FacebookComm.Instance.RequestLeaderboardUpdate();
            }

        }

        private void UpdateExperieceBar(float fillPercentage)
        {
            // Caps the fill at a full bar.
            if (fillPercentage > 1)
            {
                fillPercentage = 1;
            }
            ExperienceBar.fillAmount = fillPercentage;
            if (fillPercentage >= 1)
            {
                // On a full bar, overflow experience is dropped, and the next level's threshold is
                // fetched for the following steps.
                _currentXP = 0;
                _currentMultiplier++;           
                _experienceToNextMultiplier = GameManager.Instance.CalculateExperienceForMultiplierLevel(_currentMultiplier);
                MultiplierText.text = _currentMultiplier + " X ";
            }
        }

        public void OnOkayButtonClick()
        {
            AudioManager.Instance.Play("TryAgain");
            SceneLoaderManager.Instance.ShowLoadingScene(1);
        }
    }
}
