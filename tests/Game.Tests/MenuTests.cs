/*
 * Each test launches to the main menu with chosen stored settings and checks what the menu shows
 * or does. This covers stored progress and the cached leaderboard, the daily bonus, the
 * first-launch guide, play and tutorial choice, navigation and exit, character choice, settings
 * toggles, and the dialog and side-menu helpers of ModalManager and MenuCanvasManager. Clicks are
 * followed by a few frames wherever a scene load has to complete.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class MenuTests
    {
        private static string Yesterday
        {
            // Only the day of the month is stored, so yesterday is its day number as a string: on
            // the 1st of a month this is the previous month's last day.
            get { return Convert.ToString(DateTime.Now.AddDays(-1).Day); }
        }

        [Fact]
        public void StartScreenShowsTheStoredProgressAndTheCachedLeaderboard()
        {
            ToMenu(() =>
            {
                PlayerPrefs.SetInt("TotalCoins", 500);
                PlayerPrefs.SetInt("Multiplier", 3);
                PlayerPrefs.SetInt("NewQuests", 1);
                PlayerPrefs.SetString("LatestLoggedInUserId", "u1");
                PlayerPrefs.SetString("name0", "Ann Lee");
                PlayerPrefs.SetString("userId0", "u1");
                PlayerPrefs.SetString("score0", "1200");
            });

            Assert.Equal("1200", Text("Highscore"));
            Assert.Equal("500", Text("TotalCoins"));
            Assert.Equal("X3", Text("Multiplier"));
            Assert.NotNull(Find("NewQuestMarker"));
            Assert.Null(Find("NewTalentMarker"));
            // The menu's name text keeps only the first word of the cached name, so "Ann Lee"
            // shows as Ann above the score.
            Assert.Equal("Ann\n1200", Text("NameText"));
            Assert.Equal("#1", Text("NumberText"));
        }

        [Fact]
        public void ANewPlayersMenuShowsTheMultiplierOfOne()
        {
            ToMenu();
            Assert.Equal("X1", Text("Multiplier"));
        }

        [Fact]
        public void DailyBonusComesOnAChangedDayOnly()
        {
            var host = ToMenu(() =>
            {
                PlayerPrefs.SetString("LastLoginDate", Yesterday);
                PlayerPrefs.SetInt("TotalCoins", 100);
                PlayerPrefs.SetInt("SmallXPBooster", 2);
                PlayerPrefs.SetInt("NumberOfVideos", 3);
            });
            Assert.Equal("Welcome!", DialogTitle);
            // The login itself takes one small booster, from 2 to 1, and clears the video count
            // before Continue is clicked.
            Assert.Equal(1, PlayerPrefs.GetInt("SmallXPBooster"));
            Assert.Equal(0, PlayerPrefs.GetInt("NumberOfVideos"));

            host.Click("Continue");
            // Continue adds 1000 coins to the stored 100 and grants 3 diamonds; the menu label
            // updates to match.
            Assert.Equal(1100, PlayerPrefs.GetInt("TotalCoins"));
            Assert.Equal(3, PlayerPrefs.GetInt("Diamonds"));
            Assert.Equal("1100", Text("TotalCoins"));

            // A second launch whose stored day is today gets no welcome dialog.
            ToMenu(() => PlayerPrefs.SetString("LastLoginDate", Convert.ToString(DateTime.Now.Day)));
            Assert.Null(DialogTitle);
        }

        [Fact]
        public void FirstLaunchGuideGivesATalentPointAndItsLastStepStartsTheTutorial()
        {
            var host = Fresh();
            host.Click("Okay");
            host.Frames(3);
            // Dismissing the first-launch notice grants one talent point; five Continue clicks
            // then step through the guide to the tutorial offer.
            Assert.Equal(1, PlayerPrefs.GetInt("Talents"));
            for (int i = 0; i < 5; i++) host.Click("Continue");
            Assert.Equal("Start Tutorial", DialogTitle);

            host.Click("Yes Let's Start!");
            host.Frames(3);

            Assert.Equal(8, Scene);
            Assert.Equal(GameStates.InTutorial, Manager.GameState);
        }

        [Fact]
        public void PlayOffersTheTutorialUntilNormalIsChosen()
        {
            // TutorialEnabled is not stored, so Play asks first; choosing Normal stores 0 and
            // loads the level, scene 2.
            var host = ToMenu();
            host.Click("Play");
            Assert.Equal("Play", DialogTitle);

            host.Click("Normal");
            host.Frames(3);

            Assert.Equal(2, Scene);
            Assert.Equal(0, PlayerPrefs.GetInt("TutorialEnabled"));
            Assert.Equal(GameStates.InGame, Manager.GameState);
            Assert.NotNull(Manager.Player);
        }

        [Fact]
        public void MenuButtonsHideTheLeaderboardAndLoadTheirScreens()
        {
            var host = ToMenu();
            host.Click("Talents");
            // The leaderboard panel is removed at the click, before the Talents screen, scene 6,
            // finishes loading.
            Assert.Null(Find("LeaderboardPanel"));
            host.Frames(3);
            Assert.Equal(6, Scene);
        }

        [Fact]
        public void ExitOnTheMenuAsksAndQuits()
        {
            var host = ToMenu();
            host.Click("Exit");
            Assert.Equal("Quitting!", DialogTitle);
            host.Click("Yes");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void ChosenCharacterIsStoredShownAndSpawned()
        {
            var host = ToMenu();
            host.Click("Character");
            Assert.Equal("Characters", DialogTitle);
            host.Click("Alicia");
            host.Frames(1);
            // Alicia is stored as character index 1. A later level launched with that index spawns
            // her prefab as the player.
            Assert.Equal(1, PlayerPrefs.GetInt("CurrentCharacter"));
            Assert.Equal("AliciaLebeck", Find("Character").GetComponent<Image>().sprite.name);

            host = ToLevel(() => PlayerPrefs.SetInt("CurrentCharacter", 1));

            Assert.Equal(Characters.ALICIA_LEBECK, Manager.CurrentCharacter);
            Assert.Equal("AliciaLebeck(Clone)", Manager.Player.name);
        }

        [Fact]
        public void SettingsTogglesAreStoredAndApplied()
        {
            var host = ToMenu();
            host.Click("Settings");
            host.Frames(3);
            // The tutorial toggle starts on. Each toggle click below turns its setting off and
            // stores 0, and sound off mutes every AudioSource.
            Assert.True(Find("TutorialToggle").GetComponent<Toggle>().isOn);

            host.Click("SoundToggle");
            host.Click("MusicToggle");
            host.Click("TutorialToggle");

            Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
            Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled"));
            Assert.Equal(0, PlayerPrefs.GetInt("TutorialEnabled"));
            Assert.All(AudioManager.Instance.GetComponents<AudioSource>(), source => Assert.True(source.mute));

            // This Exit belongs to the settings screen and returns to the menu, scene 1; it is not
            // the menu's quit dialog.
            host.Click("Exit");
            host.Frames(3);
            Assert.Equal(1, Scene);
        }

        [Fact]
        public void DialogsShowTheirButtonsAndQueuedOnesFollowInOrder()
        {
            var host = ToMenu();
            var ran = new List<string>();
            // Button 2 is given no label or action, so it is hidden. The 1 and 3 passed at the end
            // go with the green first button and the red third button checked below.
            ModalManager.Instance.ShowDialog("First", "one", "Go", () => ran.Add("first"), null, null, "Stop", () => { }, null, 1, 3);
            ModalManager.Instance.QueueDialog("Second", "two", "Ok", () => ran.Add("second"));
            ModalManager.Instance.QueueDialog("Third", "three", "Ok", () => ran.Add("third"));

            Assert.False(ModalManager.Instance.Button2.gameObject.activeSelf);
            Assert.Equal("GreenButton", Find("Button1").GetComponent<Image>().sprite.name);
            Assert.Equal("RedButton", Find("Button3").GetComponent<Image>().sprite.name);

            host.Click("Go");
            // Queued dialogs wait behind the shown one and open one at a time in queue order as
            // each is clicked.
            Assert.Equal("Second", DialogTitle);
            host.Click("Ok");
            Assert.Equal("Third", DialogTitle);
            host.Click("Ok");

            Assert.Null(DialogTitle);
            Assert.Equal(new[] { "first", "second", "third" }, ran);
        }

        [Fact]
        public void SideMenusShowOnlyButtonsWithALabelAndAnAction()
        {
            var host = ToMenu();
            bool tapped = false;
            // The second button has a label but no action, so it is not created, and nothing is
            // passed for the right side, so its panel is absent.
            MenuCanvasManager.Instance.ShowMenu("Shop", () => tapped = true, "Hidden", null);

            Assert.NotNull(Find("LeftRootPanel"));
            Assert.Null(Find("RightRootPanel"));
            Assert.Null(Find("LeftButton2"));
            host.Click("Shop");
            Assert.True(tapped);
        }
    }
}
