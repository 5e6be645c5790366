/*
 * These tests check the offline leaderboard cache kept in PlayerPrefs under numbered name, userId
 * and score keys. They go through it from three sides: game-over writes a new best, DataAccess
 * writes and reads it directly, and the menu panel renders it as ranked rows.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.GlobalScripts;
using UnityEngine;

using UnityEngine.UI;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class LeaderboardTests
    {
        [Fact]
        public void ANewBestIsCachedOfflineAndShownOnTheMenuAndALowerRunKeepsItAndIsNoHighscore()
        {
            var host = ToMenu(() => PlayerPrefs.SetInt("Score", 700));
            // With no logged-in user, a score of 700 is cached as entry 0 under the LocalPlayer
            // and tmpUserId placeholders.
            UnityEngine.SceneManagement.SceneManager.LoadScene(3);

            Assert.Equal("LocalPlayer", PlayerPrefs.GetString("name0"));
            Assert.Equal("tmpUserId", PlayerPrefs.GetString("userId0"));
            Assert.Equal("700", PlayerPrefs.GetString("score0"));

            // These two clicks dismiss the game-over dialogs and leave for the menu, where the
            // cached best is shown.
            host.Click("No");
            host.Click("Okay");
            host.Frames(3);
            Assert.Equal("LocalPlayer\n700", Text("NameText"));
            Assert.Equal("700", Text("Highscore"));

            PlayerPrefs.SetInt("Score", 500);
            UnityEngine.SceneManagement.SceneManager.LoadScene(3);

            // A lower run of 500 shows no highscore text and leaves the cached 700 unchanged.
            Assert.Equal(string.Empty, Text("Highscore"));
            Assert.Equal("700", PlayerPrefs.GetString("score0"));
        }

        [Fact]
        public void TheCacheReadsBackInOrderUntilAMissingName()
        {
            ToMenu();
            var entries = new[] { "Cy", "Al", "Bo" }.Select((name, i) =>
            {
                var entry = DataAccess.Instance.gameObject.AddComponent<LeaderboardObject>();
                entry.Name = name;
                entry.UserId = "u" + i;
                // The scores are 300, 299 and 298, while the names are not in alphabetical order,
                // so a match shows that insertion order is kept.
                entry.Score = (300 - i).ToString();
                return entry;
            }).ToList();

            DataAccess.Instance.SetCacheLeaderboard(entries);
            var cached = DataAccess.Instance.GetLeaderboardCache();

            Assert.Equal(new[] { "Cy", "Al", "Bo" }, cached.Select(e => e.Name));
            Assert.Equal(new[] { "u0", "u1", "u2" }, cached.Select(e => e.UserId));
            Assert.Equal("298", cached[2].Score);
        }

        [Fact]
        public void ThePanelShowsOneRankedRowPerUser()
        {
            ToMenu(() =>
            {
                PlayerPrefs.SetString("name0", "Al Ray");
                PlayerPrefs.SetString("userId0", "u1");
                PlayerPrefs.SetString("score0", "900");
                PlayerPrefs.SetString("name1", "Bo");
                PlayerPrefs.SetString("userId1", "u2");
                PlayerPrefs.SetString("score1", "500");
            });
            var rows = Find("ScrollContent").transform;
            // Two cached entries give exactly two rows; the second row is ranked #2 and shows its
            // name and score on two lines.
            Assert.Equal(2, rows.childCount);
            Assert.Equal("#2", rows.GetChild(1).Find("NumberText").GetComponent<Text>().text);
            Assert.Equal("Bo\n500", rows.GetChild(1).Find("NameText").GetComponent<Text>().text);
        }
    }
}
