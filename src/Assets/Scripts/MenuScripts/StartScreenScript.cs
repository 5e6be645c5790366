/*
 * Sets up the start screen when it loads. It shows markers for new quests and talents, the
 * highscore, coins, multiplier and leaderboard. It grants a daily login bonus and counts booster
 * days down. On first launch it runs a chain of guide dialogs that can start the tutorial. A
 * static leaderboard event is subscribed in Start and removed in OnDestroy, so the leaderboard is
 * redrawn when an entry updates.
 */
using System.Collections.Generic;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.MenuScripts
{
    public class StartScreenScript : MonoBehaviour
    {
        [SerializeField] private GameObject _sceneLoader;
        private List<LeaderboardObject> _lastLeaderboard;

        public Text ScoreText;
        public Text CoinsText;
        public Text MultiplierText;
        public GameObject NewQuestMarker;
        public GameObject NewTalentMarker;
        public Text BoosterActive;
        public Sprite TalentsIcon;
        public Sprite MarketIcon;
        public Sprite QuestIcon;

        void Start()
        { 
            _lastLeaderboard = new List<LeaderboardObject>();
            // These flags are set to 1 by the game-over screen. A zero flag hides its marker.
            if (PlayerPrefs.GetInt("NewQuests", 0) == 0)
            {
                NewQuestMarker.SetActive(false);
            }
            if (PlayerPrefs.GetInt("NewTalents", 0) == 0)
            {
                NewTalentMarker.SetActive(false);
            }
            GameManager.Instance.GameState = GameStates.InMenu;
            GameManager.Instance.CurrentCharacter = (Characters) PlayerPrefs.GetInt("CurrentCharacter", 0);
            int highscore = FacebookComm.Instance.GetMyHighscore();
            UILeaderboardManager.Instance.ShowLeaderboard(FacebookComm.Instance.Leaderboard);
            int coins = PlayerPrefs.GetInt("TotalCoins");
            
            // Only the day of the month is stored. The bonus fires whenever today's day number
            // differs from the stored one. A missing key just records today without a bonus.
            if (PlayerPrefs.HasKey("LastLoginDate"))
            {
                // The old value is read before it is overwritten on the next line, so the
                // comparison uses the previous login day.
                string loginString = PlayerPrefs.GetString("LastLoginDate", System.Convert.ToString(System.DateTime.Now.Day));
                PlayerPrefs.SetString("LastLoginDate", System.Convert.ToString(System.DateTime.Now.Day));
                int loginDay = int.Parse(loginString);
                int currentDay = System.DateTime.Now.Day;

                if (loginDay != currentDay)
                {
                    PlayerPrefs.SetInt("NumberOfVideos", 0);
                    ModalManager.Instance.ShowDialog("Welcome!", "Here are 1000 coins and 3 diamonds for loggin in today!", "Continue", () =>
                    {
                        // The lambda captures the variable coins, not its current value. By the
                        // time the button is clicked it holds the total re-read further down.
                        PlayerPrefs.SetInt("TotalCoins", coins + 1000);
                        int diamonds = PlayerPrefs.GetInt("Diamonds", 0);
                        PlayerPrefs.SetInt("Diamonds", diamonds + 3);
                        coins = PlayerPrefs.GetInt("TotalCoins");
                        CoinsText.text = coins.ToString();
                    });
                    // Each new login day takes one from each active booster counter, so these
                    // counters count days.
                    int smallXpBooster = PlayerPrefs.GetInt("SmallXPBooster", 0);
                    int bigXpBooster = PlayerPrefs.GetInt("BigXPBooster", 0);
                    if (smallXpBooster > 0)
                    {
                        smallXpBooster--;
                        PlayerPrefs.SetInt("SmallXPBooster", smallXpBooster);
                    }
                    if (bigXpBooster > 0)
                    {
                        bigXpBooster--;
                        PlayerPrefs.SetInt("BigXPBooster", bigXpBooster);
                    }
                }
            }
            else
            {
                PlayerPrefs.SetString("LastLoginDate", System.Convert.ToString(System.DateTime.Now.Day));
            }
            if (PlayerPrefs.GetInt("SmallXPBooster", 0) == 0 && PlayerPrefs.GetInt("BigXPBooster", 0) == 0)
            {
                BoosterActive.text = string.Empty;
            }

            ScoreText.text = highscore.ToString();
            coins = PlayerPrefs.GetInt("TotalCoins");
            CoinsText.text = coins.ToString();
            int multiplier = PlayerPrefs.GetInt("Multiplier", 1);
            MultiplierText.text = "X" + multiplier.ToString();

            // The first-run flags are written before the guide appears, so the guide shows only
            // once even if it is skipped.
            if (PlayerPrefs.GetInt("FirstTime", 1) == 1)
            {
                PlayerPrefs.SetInt("Talents", 1);
                PlayerPrefs.SetInt("FirstTime", 0);
                // Each Continue opens the next dialog, and any "Skip Guide!" ends the chain. The
                // last dialog can start the tutorial the same way the play button does.
                ModalManager.Instance.ShowDialog("Welcome!", "Since this is the first time you have logged in here is a small guide!", "Skip Guide!", () => { }, "Continue", () =>
                {
                    ModalManager.Instance.ShowDialog("Tutorial", "If you've never tried the game before, it is recommended that you try out the tutorial.", "Skip Guide!", () => { }, "Continue", () =>
                    {
                        ModalManager.Instance.ShowDialog("Talents", "You start with a single talent point - go to the \"Talents\" menu to pick awesome powers! Earn new talents by playing the game", "Skip Guide!", () => { }, "Continue", () =>
                        {
                            ModalManager.Instance.ShowDialog("Quests", "Visit quest screen to see what quests you currently have. Doing quests earns you rewards.", "Skip Guide!", () => { }, "Continue", () =>
                            {
                                ModalManager.Instance.ShowDialog("Market", "In the market you can buy powerfull boosters or permanents.", "Skip Guide!", () => { }, "Continue", () =>
                                {
                                    ModalManager.Instance.ShowDialog("Start Tutorial", "Want to start the tutorial?", "No, Thanks!", () => { }, "Yes Let's Start!", () =>
                                    {
                                        UILeaderboardManager.Instance.HideLeaderboard();
                                        GameManager.Instance.GameState = Enums.GameStates.InTutorial;
                                        SceneLoaderManager.Instance.ShowLoadingScene(8);
                                        GameManager.Instance.SetupNewGame(true);
                                    }, null, null, null, 2, 1);
                                }, null, null, MarketIcon, 2, 1);
                            }, null, null, QuestIcon, 2, 1);
                        }, null, null, TalentsIcon, 2, 1);
                    }, null, null, null, 2, 1);
                }, null, null, null, 2, 1);
            }

            // The event is static, so it outlives this screen. OnDestroy removes the handler so
            // that a destroyed screen is not called.
            LeaderboardObject.LeaderboardObjectUpdatedEventHandler += LeaderboardObject_LeaderboardObjectUpdatedEventHandler;
        }

        private void LeaderboardObject_LeaderboardObjectUpdatedEventHandler(object sender, System.EventArgs e)
        {
            UILeaderboardManager.Instance.ShowLeaderboard(FacebookComm.Instance.Leaderboard);
        }

        private void OnDestroy()
        {
            LeaderboardObject.LeaderboardObjectUpdatedEventHandler -= LeaderboardObject_LeaderboardObjectUpdatedEventHandler;
        }
    }
}
